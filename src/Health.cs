/*
 * Tracks hit points for one team, starting at maxHealth on Start. The first Damage that reaches
 * zero or below marks it dead, disables its collider and raises OnDeath. Later hits never raise
 * OnDeath again.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Health: MonoBehaviour{
	[SerializeField]
	private int team;
	public int Team {get{return team;}}
	[SerializeField]
	private float maxHealth;
	private float currentHealth;
	[SerializeField]
	private Collider collider;
	public Collider Collider{get{return collider;}}

	public bool isDead = false;

	public Action OnDeath;

	private void Start(){
		currentHealth = maxHealth;
	}

	public void Damage(float damageAmount){
		currentHealth -= damageAmount;
		if(currentHealth <= 0  && !isDead){
			currentHealth = 0;
			isDead = true;
			collider.enabled = false;
			OnDeath?.Invoke();
		}
	}
}
