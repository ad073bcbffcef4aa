/*
 * Multiplies a creature's Shooting damage multiplier by bonusDamage, so repeated applications
 * compound.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DamagePowerup: Powerup{
	public float bonusDamage;

	public override void Apply(GameObject creature){
		creature.GetComponent<Shooting>().bonusDamageMultiplier *= bonusDamage;
	}
}
