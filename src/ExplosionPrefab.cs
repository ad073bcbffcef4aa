/*
 * A short-lived blast that removes itself after one second. After damageDelay, it damages every
 * Health within explosionRadius whose team differs from the one passed to Set.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ExplosionPrefab: MonoBehaviour{
	[SerializeField]
	private float explosionRadius;
	[SerializeField]
	private float explosionDamage;
	[SerializeField]
	private float damageDelay;
	private int team;

	/// <summary>
	/// Projectile calls Set right after Instantiate, before Start runs. If Set is never called,
	/// team stays 0 and team 0 is spared.
	/// </summary>
	public void Set(int team){
		this.team = team;
	}

	private void Start(){
		Destroy(gameObject,1);
		StartCoroutine(Explode());
	}

	private IEnumerator Explode(){
		yield return new WaitForSeconds(damageDelay);
		Collider[] colliders = Physics.OverlapSphere(transform.position, explosionRadius);
		// Distinct, so a Health with several colliders in range is damaged once.
		foreach(Health health in colliders.Where((Collider collider)=>collider.TryGetComponent(out Health enemyHealth) && enemyHealth.Team != team).Select((Collider collider)=>collider.GetComponent<Health>()).Distinct().ToList()){
			health.Damage(explosionDamage);
		}
	}
}
