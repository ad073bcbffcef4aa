/*
 * Each frame turns this object toward the player's aim point. It copies the player's trigger state
 * and aim point onto its own Shooting, so it fires wherever and whenever the player does.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CreatureTarget: MonoBehaviour{
	[SerializeField]
	private Shooting shooting;

	private PlayerTarget playerTarget;

	private void Start(){
		playerTarget = GameObject.FindWithTag("Player").GetComponent<PlayerTarget>();
	}

	private void Update(){
		transform.rotation = Quaternion.LookRotation(playerTarget.Target.position - transform.position);
		shooting.IsShooting = playerTarget.IsShooting;
		shooting.ShootingTarget.position = playerTarget.Target.position;
	}
}
