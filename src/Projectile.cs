/*
 * A shot configured by Set right after spawning. It damages Health of other teams on trigger
 * contact. It is destroyed on the first hit, at a wall or ground, or after going travelDistance
 * from its Start position. Piercing shots pass through enemies, Ghost shots pass through walls,
 * and Explosive shots leave a blast that inherits their team.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Projectile: MonoBehaviour{
	public GameObject hitVisualPrefab;
	public AudioClip hitAudio;
	public GameObject explosionPrefab;
	private float hitDamage;
	private float speed;
	private float travelDistance;
	private Vector3 startPosition;
	private List<Health> enemiesHit = new List<Health>();
	private int team;
	private ProjectileEffect projectileEffect;
	private bool spent = false;

	public void Set(int team, float speed, float damage, float travelDistance, ProjectileEffect projectileEffect){
		this.team = team;
		this.speed = speed;
		hitDamage = damage;
		this.travelDistance = travelDistance;
		this.projectileEffect = projectileEffect;
	}

	private void Start(){
		startPosition = transform.position;
	}

	private void Update(){
		// Straight-line distance from the Start position: with travelDistance 10, the shot ends
		// once it is 10 units out.
		if(Vector3.Distance(transform.position, startPosition) >= travelDistance){
			DestroyOnHit();
		}
	}

	private void OnTriggerEnter(Collider other){
		// enemiesHit stops a piercing shot from damaging the same target twice, and a spent shot
		// hits nothing more before its deferred Destroy.
		if(!spent && other.transform.TryGetComponent(out Health enemyHealth) && enemyHealth.Team != team && !enemiesHit.Contains(enemyHealth)){
			OnHit(enemyHealth);
		}else if(other.tag.Equals("Wall") || other.tag.Equals("Ground")){
			OnWallHit();
		}
	}

	private void OnHit(Health health){
		health.Damage(hitDamage);
		enemiesHit.Add(health);
		if(projectileEffect != ProjectileEffect.Piercing){
			DestroyOnHit();
		}
	}

	private void OnWallHit(){
		if(projectileEffect != ProjectileEffect.Ghost){
			DestroyOnHit();
		}
	}

	/// <summary>
	/// Several paths can trigger destruction in one frame, and Destroy is deferred, so later
	/// triggers and Updates still run. spent makes the visual, sound and explosion happen only
	/// once.
	/// </summary>
	private void DestroyOnHit(){
		if(spent){
			return;
		}
		spent = true;
		Destroy(gameObject);
		if(hitVisualPrefab != null){
			Destroy( Instantiate(hitVisualPrefab, transform.position, Quaternion.identity), 0.5f);
		}
		if(hitAudio != null){
			AudioManager.Get().PlayEffect(hitAudio);
		}
		if(projectileEffect == ProjectileEffect.Explosive){
			GameObject explosion = Instantiate(explosionPrefab, transform.position, Quaternion.identity);
			if(explosion.TryGetComponent(out ExplosionPrefab explosionComponent)){
				explosionComponent.Set(team);
			}
		}
	}
}
