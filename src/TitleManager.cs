using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;


public class TitleManager : MonoBehaviour
{
    private int nextSceneIndex;

    public GameObject CreditsPage;

    public GameObject buttons;
    private void Awake()
    {     
        // Build index of the scene after the active one, so a title scene at index 0 gives 1.
        nextSceneIndex = SceneManager.GetActiveScene().buildIndex +1;
    }

    public void StartGame()
    {
        // Hiding the buttons keeps them from being pressed again while the level loads.
        buttons.SetActive(false);
        StartCoroutine(LoadYourAsyncScene());
    }

    IEnumerator LoadYourAsyncScene()
    {
        // The Application loads the Scene in the background as the current Scene runs.

        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("Level1 Tutorial");
        // Wait until the asynchronous scene fully loads
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }

    public void CreditsToggle()
    {
        // Flips the page's own active flag, so each call alternates between shown and hidden.
        CreditsPage.SetActive(!CreditsPage.activeSelf);
    }
    public void QuitGame()
    {
        Application.Quit();
       
    }
}
