/*
 * Small settings panel: the sound switch flips the main audio manager's play permission and the
 * music switch toggles background volume between 0 and 1. PlayAnimation alternates the open and
 * close animations, tracking which one played last in IsOpened.
 */
using Server.Auth.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class SettingsDialogueNew : MonoBehaviour
{
    public string OpenAnimation, CloseAnimation;
    public bool IsOpened;

    public void ChangeSound()
    {
        AudioManager.Main.AllowPlay = !AudioManager.Main.AllowPlay;
    }

    public void ChangeMusic()
    {
        // Any volume above 0, e.g. 0.4, mutes; only 0 sets it back to full at 1.
        if (SoundManager.instance.BackgroundVolume > 0)
        {
            SoundManager.instance.BackgroundVolume = 0;
        }
        else
        {
            SoundManager.instance.BackgroundVolume = 1;
        }
    }

    public void PlayAnimation()
    {
        if(IsOpened)
            GetComponent<Animation>().Play(CloseAnimation);
        else
            GetComponent<Animation>().Play(OpenAnimation);

        IsOpened = !IsOpened;
    }
}
