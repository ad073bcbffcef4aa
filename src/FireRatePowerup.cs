/*
 * Multiplies a creature's Shooting fire-rate multiplier by bonusFireRate, compounding with earlier
 * applications.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FireRatePowerup: Powerup{
	public float bonusFireRate;

	public override void Apply(GameObject creature){
		creature.GetComponent<Shooting>().bonusFireRateMultiplier *= bonusFireRate;
	}
}
