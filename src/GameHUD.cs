/*
 * Scene singleton for the HUD. The energy slider takes its range from GameManager at Start and
 * tracks its energy every frame. ShowPowerup displays a powerup icon that hides itself five
 * seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameHUD: MonoBehaviour{
	private static GameHUD instance;
	public Slider energySlider;
	public Image powerUpImage;
	public GameObject groups;

	private void Awake(){
		instance = this;
	}

	public static GameHUD Get(){
		return instance;
	}

	private void Start(){
		// All scene Awakes run before any Start, so GameManager's instance is already set here.
		energySlider.maxValue = GameManager.Get().maxEnergy;
	}

	private void Update(){
		energySlider.value = GameManager.Get().energy;
	}

	public void ShowPowerup(Powerup powerup){
		powerUpImage.sprite = powerup.icon;
		powerUpImage.gameObject.SetActive(true);
		// A newer icon stops the earlier timer, so each icon shows for its full 5 seconds.
		StopAllCoroutines();
		StartCoroutine(HidePowerup());
	}

	private IEnumerator HidePowerup(){
		yield return new WaitForSeconds(5);
		powerUpImage.gameObject.SetActive(false);
	}
}
