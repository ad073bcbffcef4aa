/*
 * Turns a minion into a timed spawn. Start plays a visual and a sound, then draws a random powerup
 * into the list handed over by Set. Ten seconds later, unless its Health is dead, it spawns count
 * new creatures with every powerup in that list applied.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Cocoon: MonoBehaviour{
	public GameObject creaturePrefab;
	public int count;
	private const float cocoonDelay = 10f;
	private List<Powerup> powerups;
	private Powerup newPowerup;
	public GameObject spawnVisual;
	public AudioClip spawnAudio;
	public AudioClip readyAudio;

	public void Set(List<Powerup> powerups){
		this.powerups = powerups;
	}

	private void Start(){
		Destroy( Instantiate(spawnVisual, transform.position, transform.rotation), 3);
		AudioManager.Get().PlayEffect(spawnAudio);

		newPowerup = PowerupManager.Get().GetRandomPowerup();
		// Set must run before Start, as GameManager does right after Instantiate. The list is the
		// selected group's own, so each cocoon from that group adds to the same list.
		powerups.Add(newPowerup);
		StartCoroutine(SpawnDelayed(transform));
	}

	private IEnumerator SpawnDelayed(Transform bozzoloPos){
		yield return new WaitForSeconds(cocoonDelay);
		if(GetComponent<Health>().isDead){
			yield break;
		}
		GameManager.Get().SpawnCreatures(count, transform, creaturePrefab, powerups);
		GameHUD.Get().ShowPowerup(newPowerup);
		Destroy(gameObject);
		GameManager.Get().creatureCount--;
		AudioManager.Get().PlayEffect(readyAudio);
		Destroy(Instantiate(spawnVisual, transform.position, transform.rotation), 3);
	}
}
