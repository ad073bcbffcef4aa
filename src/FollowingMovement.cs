/*
 * Steers this NavMeshAgent toward groupCenter every frame, stopping followDistance away. Both
 * values are re-read each frame because GameManager reassigns them when the selection changes.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FollowingMovement: MonoBehaviour{
	public float followDistance;
	public Transform groupCenter;
	private NavMeshAgent agent;

	private void Start(){
		agent = GetComponent<NavMeshAgent>();
		agent.stoppingDistance = followDistance;
	}

	private void Update(){
		agent.destination = groupCenter.position;
		agent.stoppingDistance = followDistance;
	}

}
