using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the match level's sounds by name while sound is allowed.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Main;

    public bool AllowPlay = true;
    public AudioSource Source;
    public List<Sound> Sounds = new List<Sound>();

    void Awake()
    {
        Main = this;
    }

    /// <summary>
    /// Plays the named sound on source, or on this manager's own source: once, or looping in place
    /// of what the source plays; stopPrevious first stops the source.
    /// </summary>
    public void PlayNewSound(string name, bool loop = false, bool stopPrevious = false, AudioSource source = null)
    {
        Sound sound = Sounds.Find(s => s.name == name);
        if (!AllowPlay || sound == null)
        {
            return;
        }
        if (source == null)
        {
            source = Source;
        }
        if (stopPrevious)
        {
            source.Stop();
        }
        if (loop)
        {
            source.clip = sound.clip;
            source.loop = true;
            source.Play();
        }
        else
        {
            source.PlayOneShot(sound.clip, 1f);
        }
    }
}
