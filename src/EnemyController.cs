/*
 * Drives an enemy as a three-state machine over a NavMeshAgent. Each Update rescans nearby Health
 * components of other teams. One within shooting range becomes the attack target, and the nearest
 * becomes the move destination. Idle starts moving or attacking. Moving chases the destination or
 * switches to attacking. Attacking fires until shootingDuration has passed since the burst began,
 * then walks to a random roam point and ignores scans until it arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EnemyController: MonoBehaviour{
	public Transform roamDestination;
	public float shootingDuration;
	public float shootingDistance;
	public float stopDuration;
	public float roamRadius = 5f;
	public float scanRange;
	private NavMeshAgent navMeshAgent;
	private Animator animator;
	private Shooting shooting;
	private Transform playerTransform;
	private Transform targetTransform;
	private EnemyState state;
	private Transform destinationTransform;
	private float stopTime;
	private float shootingTime;
	private int team;
	private bool isRoaming = false;

	public AudioClip walkingAudio;

	private void Start(){
		navMeshAgent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();
		shooting = GetComponent<Shooting>();
        playerTransform = GameObject.FindWithTag("Player").transform;
		team = GetComponent<Health>().Team;
		StartIdle();
		// Warp places the agent exactly at the spawn position before it starts pathing.
		navMeshAgent.Warp(transform.position);
	}

	private void Update(){
		if(GetComponent<Health>().isDead)
			return;
		SelectTarget();

		switch(state){
			case EnemyState.Idle:
				if(destinationTransform != null){
					StartMoving();
				}else if(targetTransform != null){
					StartAttacking();
				}
				break;
			case EnemyState.Moving:
				if(destinationTransform == null){
					StopMoving();
					StartIdle();
				}else if(targetTransform != null){
					StopMoving();
					StartAttacking();
				}else{
					if(isRoaming){
						if(HasReachedDestination()){
							StopRoaming();
							StartIdle();
						}
					}else{
						// Chasing re-aims the agent every frame because the enemy it follows keeps
						// moving; roaming keeps its fixed point instead.
						navMeshAgent.destination = destinationTransform.position;
					}
				}
				break;
			case EnemyState.Attacking:
				if(targetTransform == null){
					StopAttacking();
					StartMoving();
				}else if((Time.time - shootingTime) >= shootingDuration){
					StopAttacking();
					StartRoaming();
				}else{
					shooting.ShootingTarget.position = targetTransform.position;
					shooting.IsShooting = true;
					LookAtTarget();
				}
				break;
		}
	}

	private bool HasReachedDestination(){
		// Arrival means no path is still being computed and the straight-line distance to the
		// destination is within stoppingDistance.
		if(!navMeshAgent.pathPending && Vector3.Distance(navMeshAgent.destination,navMeshAgent.transform.position) <= navMeshAgent.stoppingDistance)
			return true;
		return false;
	}

	private void StartMoving(){
		state = EnemyState.Moving;
		navMeshAgent.isStopped = false;
		animator.SetBool("Walking", true);
	}

	private void StartRoaming(){
		targetTransform = null;
		isRoaming = true;
		// Picks a random point within roamRadius and flattens its height to the enemy's own y. It
		// then snaps that point onto the navmesh within 20 units.
		Vector3 randomOffset = transform.position + UnityEngine.Random.insideUnitSphere * roamRadius;
		randomOffset.y = transform.position.y;
		NavMesh.SamplePosition(randomOffset, out NavMeshHit hit, 20f, NavMesh.AllAreas);
		roamDestination.position = hit.position;
		// Pointing destinationTransform at the shared roamDestination lets the Moving state treat
		// a roam like any other destination.
		destinationTransform = roamDestination;
		StartMoving();
		navMeshAgent.destination = roamDestination.position;
	}

	private void StopRoaming(){
		StopMoving();
		isRoaming = false;
	}

	private void StopMoving(){
		navMeshAgent.isStopped = true;
		stopTime = Time.time;
		animator.SetBool("Walking", false);
		isRoaming = false;
	}

	private void StartAttacking(){
		state = EnemyState.Attacking;
		// The burst clock restarts only once the previous burst has fully expired. Breaking off
		// and re-entering the attack therefore gives no fresh shooting time.
		if((Time.time - shootingTime) > shootingDuration){
			shootingTime = Time.time;
		}
		LookAtTarget();
	}

	private void StopAttacking(){
		shooting.IsShooting = false;
	}

	private void LookAtTarget(){
		Quaternion rotation = Quaternion.LookRotation(targetTransform.position - transform.position);
		Vector3 eulerAngles = rotation.eulerAngles;
		eulerAngles.x = 0;
		eulerAngles.z = 0;
		transform.eulerAngles = eulerAngles;
	}

	private void StartIdle(){
		state = EnemyState.Idle;
	}

	private void SelectTarget(){
		// While roaming, target and destination stay frozen until StopMoving clears isRoaming.
		if(isRoaming){
			return;
		}
		targetTransform = null;
		destinationTransform = null;
		List<Health> enemies = Physics.OverlapSphere(transform.position, scanRange)
			.Where(collider => collider.TryGetComponent(out Health health) && health.Team != team)
			.Select(collider => collider.GetComponent<Health>())
			.ToList();
		// Takes the first enemy in overlap order that Shooting can hit within shootingDistance,
		// which is not necessarily the nearest.
		Health targetEnemy = enemies.Find(enemy => shooting.CanShoot(enemy, shootingDistance));
		if(targetEnemy != null){
			targetTransform = targetEnemy.transform;
		}
		// Chooses the enemy whose squared distance equals the minimum, recomputing Min for each
		// candidate. An empty list yields null because Find never calls the predicate.
		Health destinationEnemy = enemies.Find(enemy => (enemy.transform.position - transform.position).sqrMagnitude == enemies.Min(y => (y.transform.position - transform.position).sqrMagnitude));
		if(destinationEnemy != null){
			destinationTransform = destinationEnemy.transform;
		}
	}

	private void OnDrawGizmos(){
		Gizmos.color = Color.red;
		if(destinationTransform != null){
			Gizmos.DrawLine(transform.position,destinationTransform.position );
		}
	}

	public enum EnemyState{
		Idle,
		Moving,
		Attacking
	}
}
