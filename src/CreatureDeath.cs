/*
 * Reacts to a Health death. It disables shooting, animation and navigation, plays effects and
 * lowers GameManager's creature or enemy tally. When creatures reach zero the game-over scene
 * loads; otherwise, when enemies reach zero, the next level loads.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CreatureDeath: MonoBehaviour{
	private Health health;
	public float destructionDelay = 0.5f;
	public AudioClip deathAudio;
	public GameObject deathVisual;

	private void Awake(){ 
		health = GetComponent<Health>();
		health.OnDeath += OnDeath;
		// Team 0 is the player's side. Counting it here keeps the tally balanced with the matching
		// decrement in OnDeath.
		if(health.Team == 0){
			GameManager.Get().creatureCount++;
		}
	}

	protected virtual void OnDeath(){
		if(GetComponent<Shooting>() != null){
            GetComponent<Shooting>().enabled = false;
        }
		if(GetComponent<Animator>() != null){
            GetComponent<Animator>().enabled = false;
        }
		if(GetComponent<NavMeshAgent>() != null){
			GetComponent<NavMeshAgent>().enabled = false;
		}
		AudioManager.Get().PlayEffect(deathAudio);
		if(deathVisual != null){
			Destroy(Instantiate(deathVisual, transform.position, transform.rotation), 1.5f);
		}

		if(health.Team == 0){
			GameManager.Get().creatureCount--;
		}else{
			GameManager.Get().enemyCount--;
		}
		if(GameManager.Get().creatureCount == 0){
			GameManager.Get().energy = 0;
			SceneManager.LoadScene("GameOverScreen");
		}else if(GameManager.Get().enemyCount <= 0){
			GameManager.Get().LoadNextLevel();
		}
		Destroy(gameObject, destructionDelay);
	}
}
