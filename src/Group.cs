/*
 * Serializable data for one squad: the transform its minions follow, the minion objects, and the
 * powerups its cocoons pass on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[Serializable]
public class Group{
	public Transform groupCenter;
	public List<GameObject> minions;
	public List<Powerup> powerups;

	public Group(Transform groupCenter){
		this.groupCenter = groupCenter;
		minions = new List<GameObject>();
		powerups = new List<Powerup>();
	}
}
