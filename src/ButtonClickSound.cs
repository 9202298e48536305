/*
 * Plays its configured audio clip through the shared sound manager when invoked.
 */
using UnityEngine;

public class ButtonClickSound : MonoBehaviour
{
	[SerializeField] private AudioClip m_audioClip;

    public void PlaySound()
    {
    	SoundManager.instance.PlaySound(m_audioClip);
    }
}
