/*
 * Central audio player with one source for effects and one for background music, reached through a
 * static instance. Only the first instance to wake is stored in that field, but every instance
 * enables its own music source. Effects either overlap as one-shots or replace the effect source's
 * clip when looping.
 */
using UnityEngine;
using DG.Tweening;

public class SoundManager : MonoBehaviour
{
    [SerializeField] AudioSource m_audioSource;
    [SerializeField] AudioSource m_backgroundMusic;

    [SerializeField] AudioClip _buttonClickSound;
    [SerializeField] AudioClip _gameBack;
    [SerializeField] AudioClip _menuBack;

    

    public static SoundManager instance;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        m_backgroundMusic.enabled = true;
    }

    /// <summary>
    /// A one-shot clip plays once on the shared source; a looping clip replaces whatever the
    /// shared source was playing.
    /// </summary>
    public void PlaySound(AudioClip clip, bool loop = false)
    {
        if (!loop)
        {
            m_audioSource.PlayOneShot(clip, 1f);
        }
        else
        {
            
            m_audioSource.clip = clip;
            // Only the looping branch reaches here, so this always sets loop to true and the clip
            // repeats until StopSound.
            m_audioSource.loop = loop;
            m_audioSource.Play();

        }
    }

    public void StopSound()
    {
        // This stops the shared effect source, including any looping clip set by PlaySound.
        m_audioSource.Stop();
    }


    public void StopMusic()
    {
        m_backgroundMusic.Stop();
    }

    public void StartAmbientSound(AudioClip clip)
    {
        // Asking again for the clip already assigned returns at once, so the track is not
        // restarted, for example when the menu music is requested while it is already set.
        if (m_backgroundMusic.clip == clip) return;
        m_backgroundMusic.clip = clip;
        m_backgroundMusic.Play();
        // The volume tweens from its current value up to 1 over 2 s, undoing any earlier lowering
        // by FadeAmbientVolume.
        m_backgroundMusic.DOFade(1, 2);
    }

    public void FadeAmbientVolume(float amount, float time)
    {
        m_backgroundMusic.DOFade(amount, time);
    }

    public void PlayButtonClickSound()
    {
        PlaySound(_buttonClickSound);
    }
    public void PlayMenuBack()
    {
        StartAmbientSound(_menuBack);
    }

    public void PlayGameBack()
    {
        StartAmbientSound(_gameBack);
    }

    /// <summary>
    /// Reads and writes the music volume directly, with no tween.
    /// </summary>
    public float BackgroundVolume
    {
        get => m_backgroundMusic.volume;
        set => m_backgroundMusic.volume = value;
    }
}
