/*
 * Keeps one music player across scene loads: the first instance becomes the static instance and
 * survives loading, later copies destroy themselves, and a flag keeps PlayMusic from restarting
 * playback.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public static MusicManager musicManager;
    public AudioClip introMusic, introNoBuild, gameplayMusic, creditsMusic;
    public AudioSource audioSource;
    public bool alreadyPlaying;
    private void Awake()
    {
        if (musicManager != null)
        {
            Destroy(gameObject); /*check if an instance of this is already active*/
        }

        else
        {
            musicManager = this;
            DontDestroyOnLoad(this);
        }

        audioSource = GetComponent<AudioSource>();
    }

    public void PlayIntroMusic()
    {
        audioSource.clip = introMusic;
        alreadyPlaying = false;
    }
    public void PlayGameplayMusic()
    {
        audioSource.clip = gameplayMusic;
    }

    public void PlayMusic()
    {
        // Only the first call after the flag is cleared plays; PlayIntroMusic and the menu clear
        // it.
        if (!alreadyPlaying)
        {
            audioSource.Play();
            alreadyPlaying = true;
        }

    }
}
