/*
 * Aims the player toward the mouse. The cursor's offset from screen center, mapped onto the XZ
 * plane, sets the facing and places target shootingCircleRadius ahead.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerTarget: MonoBehaviour{
	[SerializeField]
	private float shootingCircleRadius;
	[SerializeField]
	private Transform target;
	public Transform Target{get{return target;}}
	private bool isShooting = false;
	public bool IsShooting{get{return isShooting;}}
	public LayerMask groundLayer;

	private void Start(){
	}

	private void Update(){
		Vector3 screenCenter = Camera.main.ViewportToScreenPoint(new Vector3(0.5f, 0.5f));
		Vector3 direction = Input.mousePosition - screenCenter;
		direction = new Vector3(direction.x, 0, direction.y);
		transform.rotation = Quaternion.LookRotation(direction);
		target.position = transform.position + direction.normalized*shootingCircleRadius;
		RaycastHit hit;
		// A ray cast 20 units downward from 10 units above the target drops it onto the ground
		// layer. Shooting is allowed only when ground is found.
		if (Physics.Raycast(target.position + Vector3.up * 10, Vector3.down, out hit, 20f, groundLayer)){
			float groundY = hit.point.y;
			target.position = new Vector3(target.position.x, groundY, target.position.z);
			isShooting = Input.GetMouseButton(0);
			return;
		}
		isShooting = false;
	}
}
