using UnityEngine;

/// <summary>
/// Plays the level music on its AudioSource; reachable through _MMinstance.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MusicManager : MonoBehaviour
{
    public static MusicManager _MMinstance;

    private AudioSource audioSource;

    void Awake()
    {
        _MMinstance = this;
        audioSource = GetComponent<AudioSource>();
    }

    void Start()
    {
        PlayLevelMusic(true);
    }

    public void PlayLevelMusic(bool play)
    {
        if (play)
        {
            audioSource.Play();
        }
        else
        {
            audioSource.Stop();
        }
    }
}
