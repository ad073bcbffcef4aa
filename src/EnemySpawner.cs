/*
 * Registers all count enemies with GameManager at once in Start, so early kills cannot bring the
 * tally to zero. It then spawns them one at a time, first after startDelay and then every interval
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EnemySpawner: MonoBehaviour{
	public float startDelay;
	public float interval = 5f;
	public GameObject enemyPrefab;
	public int count;

	private void Start(){
		StartCoroutine(Spawn());
		GameManager.Get().enemyCount += count;
	}

	public IEnumerator Spawn(){
		yield return new WaitForSeconds(startDelay);
		for(int i=0; i<count; i++){
			Instantiate(enemyPrefab, transform.position, transform.rotation);
			yield return new WaitForSeconds(interval);
		}
	}
}
