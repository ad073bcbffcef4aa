// Stand-in for the Unity engine's navigation, scene and UI modules, with only the members the game's
// scripts and its host call.
using System;
using System.Collections.Generic;

namespace UnityEngine.AI{
	/// <summary>The ground is flat and all walkable: an agent walks straight to its destination until it is within stoppingDistance.</summary>
	public class NavMeshAgent: Behaviour{
		public float speed = 3.5f;
		public float stoppingDistance;
		public bool isStopped;
		public bool pathPending => false;
		Vector3? target;

		public Vector3 destination{
			get => target ?? transform.position;
			set => target = value;
		}

		public void Warp(Vector3 newPosition) => transform.position = (Vector3)(target = newPosition);

		internal void Move(){
			if(!enabled || isStopped || target == null) return;
			Vector3 away = transform.position - target.Value;
			if(away.magnitude > stoppingDistance)
				transform.position = target.Value + away.normalized * Math.Max(0, away.magnitude - speed * Time.deltaTime);
		}
	}

	public struct NavMeshHit{
		public Vector3 position;
	}

	public static class NavMesh{
		public const int AllAreas = -1;

		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask){
			hit = new NavMeshHit{position = sourcePosition};
			return true;
		}
	}
}

namespace UnityEngine.SceneManagement{
	public struct Scene{
		public string name;
		public int buildIndex;
	}

	/// <summary>The host registers the scenes in build order; a load happens at the end of the frame, and the first asked stands.</summary>
	public static class SceneManager{
		static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		static Scene active;
		static (int index, AsyncOperation operation)? pending;

		public static void AddScene(string name, Action build) => scenes.Add((name, build));
		public static Scene GetActiveScene() => active;
		public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);
		public static void LoadScene(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex);
		public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(scenes.FindIndex(scene => scene.name == sceneName));

		static AsyncOperation LoadSceneAsync(int index){
			if(index < 0 || index >= scenes.Count) throw new ArgumentException($"Scene {index} is not in the build");
			pending ??= (index, new AsyncOperation());
			return pending.Value.operation;
		}

		internal static void LoadPending(){
			if(pending == null) return;
			var (index, operation) = pending.Value;
			pending = null;
			active = new Scene{name = scenes[index].name, buildIndex = index};
			Engine.Build(scenes[index].build);
			operation.isDone = true;
		}

		internal static void Reset(){
			scenes.Clear();
			pending = null;
			active = new Scene();
		}
	}
}

namespace UnityEngine.UI{
	public class Slider: Behaviour{
		public float maxValue = 1;
		public float value;
	}

	public class Image: Behaviour{
		public Sprite sprite;
	}
}
