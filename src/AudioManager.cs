using UnityEngine;

/// <summary>
/// Plays the sound effect of a given name ("loss", "roll", "badge") through one AudioSource.
/// </summary>
public class AudioManager : MonoBehaviour
{
    static AudioManager instance;
    public AudioSource source;
    public AudioClip[] clips;

    void Awake()
    {
        instance = this;
    }

    public static void PlaySound(string name)
    {
        foreach (AudioClip clip in instance.clips)
        {
            if (clip.name == name)
            {
                instance.source.PlayOneShot(clip);
                return;
            }
        }
    }
}
