using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Scene-wide singleton; the last instance to run Awake wins and destroys the one before it, and it
/// persists across scene loads because of DontDestroyOnLoad.
/// </summary>
public class AudioManager: MonoBehaviour{
	private static AudioManager instance;
	
	public AudioSource effectsSource;
	public AudioSource musicSource;

	private void Awake(){
		if(instance != null){
			Destroy(instance.gameObject);
		}
		instance = this;
		DontDestroyOnLoad(gameObject);

		// Music loops so one PlayMusic call keeps playing until another clip replaces it.
		musicSource.loop = true;
	}

	public static AudioManager Get(){
		return instance;
	}

	public void PlayEffect(AudioClip audioClip){
		effectsSource.PlayOneShot(audioClip);
	}

	public void PlayMusic(AudioClip audioClip){
		musicSource.clip = audioClip;
		musicSource.Play();
	}
}
