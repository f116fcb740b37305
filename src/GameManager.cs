/*
 * Runs a gameplay scene: on start it publishes itself through the static field, unpauses time and
 * switches the persistent music to the gameplay clip, and its buttons load scenes by build index
 * or show a panel while freezing or resuming time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class GameManager : MonoBehaviour
{
    public static GameManager gameManager;

    public GameObject victoryUI, youDiedUI, shuttleContactUI;

    // Start is called before the first frame update
    void Start()
    {
        gameManager = this;
        // Time scale outlives a scene load, so a reload after victory or death would otherwise
        // start frozen at zero.
        Time.timeScale = 1;
        MusicManager musicManager = FindObjectOfType<MusicManager>();
        musicManager.PlayGameplayMusic();
        musicManager.PlayMusic();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void QuitToMenu()
    {
        SceneManager.LoadScene(1);
    }

    public void PlayAgain()
    {
        SceneManager.LoadScene(2);
    }

    public void FoundLaika()
    {
        victoryUI.SetActive(true);
        Time.timeScale = 0;
    }

    public void YouDied()
    {
        youDiedUI.SetActive(true);
        Time.timeScale = 0;
    }

    public void CloseShuttleContactUI()
    {
        shuttleContactUI.SetActive(false);
        Time.timeScale = 1;
    }

    public void Credits()
    {
        SceneManager.LoadScene(3);
    }
}
