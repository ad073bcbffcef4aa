// Stand-in for the Unity engine: math, time, input, physics, and plain stand-ins for the renderer and
// the sound device, with only the members the game's scripts and its host call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine{
	public struct Vector3{
		public float x, y, z;

		public Vector3(float x, float y, float z = 0){
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 down => new Vector3(0, -1, 0);
		public float this[int i] => i == 0 ? x : i == 1 ? y : z;
		public float sqrMagnitude => x * x + y * y + z * z;
		public float magnitude => MathF.Sqrt(sqrMagnitude);
		public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : new Vector3();
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
		public static Vector3 operator *(float f, Vector3 v) => v * f;
		public static Vector3 operator /(Vector3 v, float f) => v * (1 / f);
		public override string ToString() => $"({x:0.0}, {y:0.0}, {z:0.0})";
	}

	/// <summary>Kept as Euler angles in degrees: nothing here rotates vectors.</summary>
	public struct Quaternion{
		public Vector3 eulerAngles;
		public static Quaternion identity => new Quaternion();

		public static Quaternion LookRotation(Vector3 forward){
			Vector3 f = forward.normalized;
			return new Quaternion{eulerAngles = new Vector3(Degrees(-MathF.Asin(f.y)), Degrees(MathF.Atan2(f.x, f.z)), 0)};
		}

		static float Degrees(float radians) => (radians * 180 / MathF.PI + 360) % 360;
	}

	public static class Mathf{
		public const float PI = MathF.PI;
		public static int Max(int a, int b) => Math.Max(a, b);
		public static float Cos(float f) => MathF.Cos(f);
		public static float Sin(float f) => MathF.Sin(f);
	}

	public static class Random{
		static readonly System.Random random = new System.Random();
		public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);

		public static Vector3 insideUnitSphere{
			get{
				Vector3 v;
				do v = new Vector3(Next(), Next(), Next()); while(v.sqrMagnitude > 1);
				return v;
			}
		}

		static float Next() => (float)random.NextDouble() * 2 - 1;
	}

	public static class Time{
		public static float deltaTime => Engine.step;
		public static float time => Engine.frame * Engine.step;
	}

	public enum KeyCode{ Tab, Space }

	/// <summary>Set by the host; a pressed key is down for one frame.</summary>
	public static class Input{
		public static Vector3 mousePosition{get; set;}
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static readonly HashSet<int> held = new HashSet<int>();

		public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
		public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
		public static bool GetMouseButton(int button) => held.Contains(button);
		public static void SetAxis(string axisName, float value) => axes[axisName] = value;
		public static void Press(KeyCode key) => pressed.Add(key);

		public static void SetMouseButton(int button, bool down){
			if(down) held.Add(button); else held.Remove(button);
		}

		internal static void Reset(bool all = true){
			pressed.Clear();
			if(!all) return;
			axes.Clear();
			held.Clear();
			mousePosition = new Vector3();
		}
	}

	public static class Application{
		public static event Action quitting;
		public static void Quit() => quitting?.Invoke();
	}

	public struct LayerMask{
		public int value;
		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask{value = value};
	}

	// The renderer and the sound device are not rebuilt: these only hold what the scripts set.
	public struct Color{
		public static Color red => new Color();
	}

	public static class Gizmos{
		public static Color color{get; set;}
		public static void DrawLine(Vector3 from, Vector3 to){}
	}

	public class Camera: Behaviour{
		public int pixelWidth = 800, pixelHeight = 600;
		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(camera => camera.tag == "MainCamera");
		public Vector3 ViewportToScreenPoint(Vector3 position) => new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);
	}

	public class Animator: Behaviour{
		public void SetBool(string name, bool value){}
	}

	public class Sprite: Object{}

	public class AudioClip: Object{}

	public class AudioSource: Behaviour{
		/// <summary>Every clip the sound device started, for the host to read.</summary>
		public static readonly List<AudioClip> played = new List<AudioClip>();
		public AudioClip clip;
		public bool loop;
		public bool isPlaying{get; private set;}

		public void Play(){
			isPlaying = true;
			played.Add(clip);
		}

		public void PlayOneShot(AudioClip clip) => played.Add(clip);
	}

	public class Collider: Component{
		public bool enabled = true;
	}

	/// <summary>The one collider shape; its box is axis-aligned around the object's position.</summary>
	public class BoxCollider: Collider{
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);
		internal Vector3 min => transform.position + center - size / 2;
		internal Vector3 max => transform.position + center + size / 2;
	}

	public class Rigidbody: Component{
		public Vector3 velocity;
		internal List<Collider> touching = new List<Collider>();
	}

	public struct RaycastHit{
		public Vector3 point;
	}

	public static class Physics{
		public static Collider[] OverlapSphere(Vector3 position, float radius) =>
			Boxes().Where(box => Enumerable.Range(0, 3).Sum(i => Square(position[i] - Math.Clamp(position[i], box.min[i], box.max[i]))) <= radius * radius).ToArray();

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask){
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			float nearest = float.PositiveInfinity;
			foreach(BoxCollider box in Boxes().Where(box => (layerMask >> box.gameObject.layer & 1) != 0)){
				float enter = 0, exit = maxDistance;
				for(int i = 0; i < 3; i++){
					if(d[i] == 0){
						if(origin[i] < box.min[i] || origin[i] > box.max[i]) exit = -1;
						continue;
					}
					float a = (box.min[i] - origin[i]) / d[i], b = (box.max[i] - origin[i]) / d[i];
					enter = Math.Max(enter, Math.Min(a, b));
					exit = Math.Min(exit, Math.Max(a, b));
				}
				if(enter <= exit && enter < nearest){
					nearest = enter;
					hitInfo.point = origin + d * enter;
				}
			}
			return nearest <= maxDistance;
		}

		/// <summary>Moves each rigidbody by its velocity; a new overlap sends OnTriggerEnter to both objects.</summary>
		internal static void Simulate(){
			foreach(Rigidbody body in Object.FindObjectsOfType<Rigidbody>()){
				body.transform.position += body.velocity * Time.deltaTime;
				BoxCollider own = body.GetComponent<BoxCollider>();
				if(own == null || !own.enabled) continue;
				List<Collider> touching = Boxes().Where(box => box.gameObject != body.gameObject &&
					Enumerable.Range(0, 3).All(i => own.min[i] < box.max[i] && box.min[i] < own.max[i])).ToList<Collider>();
				foreach(Collider other in touching.Except(body.touching)){
					Trigger(body.gameObject, other);
					Trigger(other.gameObject, own);
				}
				body.touching = touching;
			}
		}

		static void Trigger(GameObject target, Collider other){
			foreach(MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().ToList())
				Engine.Send(behaviour, "OnTriggerEnter", other);
		}

		static IEnumerable<BoxCollider> Boxes() => Object.FindObjectsOfType<BoxCollider>().Where(box => box.enabled);
		static float Square(float f) => f * f;
	}
}
