/*
 * After the shared death handling, adds energyDrop to GameManager's energy, capped at maxEnergy.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EnemyDeath: CreatureDeath{
	public int energyDrop = 1;

	protected override void OnDeath(){
		base.OnDeath();

		GameManager.Get().energy = Math.Min(GameManager.Get().energy + energyDrop, GameManager.Get().maxEnergy);
	}
}
