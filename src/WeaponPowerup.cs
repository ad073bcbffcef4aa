/*
 * Replaces a creature's weapon outright by overwriting every projectile setting on its Shooting.
 * Unlike the multiplier powerups, the last weapon applied wins rather than compounding.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WeaponPowerup: Powerup{
	public GameObject projectilePrefab;
	public float projectileSpeed;
	public int projectileDamage;
	public float shootingInterval;
	public float travelDistance;
	public ProjectileEffect projectileEffect;

	public override void Apply(GameObject creature){
		Shooting shooting = creature.GetComponent<Shooting>();
		shooting.projectilePrefab = projectilePrefab;
		shooting.projectileSpeed = projectileSpeed;
		shooting.projectileDamage = projectileDamage;
		shooting.shootingInterval = shootingInterval;
		shooting.travelDistance = travelDistance;
		shooting.projectileEffect = projectileEffect;
	}
}
