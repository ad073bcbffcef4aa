/*
 * Component with an icon image prefab and a Set method that takes a group's powerup list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GroupPowerupUI: MonoBehaviour{
	public Image iconPrefab;

	public void Set(List<Powerup> powerups){
	}
}
