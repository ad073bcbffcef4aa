/*
 * Scene singleton holding the pool of powerups. GetRandomPowerup picks one uniformly, since the
 * integer Range excludes powerups.Count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PowerupManager: MonoBehaviour{
	private static PowerupManager instance;
	public List<Powerup> powerups;

	private void Awake(){
		instance = this;
	}

	public static PowerupManager Get(){
		return instance;
	}

	public Powerup GetRandomPowerup(){
		int index = UnityEngine.Random.Range(0, powerups.Count);
		return powerups[index];
	}
}
