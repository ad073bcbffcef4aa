/*
 * Each frame faces this object toward the player and keeps its Shooting firing at the player's
 * position. Start replaces the serialized Shooting with this object's own.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EnemyTarget: MonoBehaviour{
	[SerializeField]
	private Shooting shooting;

	private Transform playerTarget;

	private void Start(){
		playerTarget = GameObject.FindWithTag("Player").transform;
		shooting = gameObject.GetComponent<Shooting>();
	}

	private void Update(){
		transform.rotation = Quaternion.LookRotation(playerTarget.position - transform.position);
		shooting.IsShooting = true;
		shooting.ShootingTarget.position = playerTarget.position;
	}
}
