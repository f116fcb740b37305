/*
 * Restores normal time and chooses menu music when the scene starts: the credits scene gets the
 * credits clip, and a clip left over from gameplay is swapped for the intro variant; its buttons
 * quit or load scenes by build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour
{
    public void Start()
    {
        Time.timeScale = 1;
        MusicManager musicManager = FindObjectOfType<MusicManager>();

        if (SceneManager.GetActiveScene().name == "Credits")
        {
            musicManager.audioSource.clip = musicManager.creditsMusic;
            musicManager.audioSource.Play();
            // Clearing the flag lets a later PlayMusic call start playback again.
            musicManager.alreadyPlaying = false;
        }

        if (musicManager.audioSource.clip == musicManager.gameplayMusic)
        {
            musicManager.audioSource.clip = musicManager.introNoBuild;
            musicManager.audioSource.Play();
            musicManager.alreadyPlaying = false;
        }
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void StartGame()
    {
        SceneManager.LoadScene(2);
    }

    public void GoToMenu()
    {
        SceneManager.LoadScene(1);
    }
}
