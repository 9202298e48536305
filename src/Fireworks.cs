/*
 * Plays a one-shot Spine animation with a sound after a delay, and adds itself to the
 * congratulations window's fireworks list at start. Start sets the animation once and hides the
 * graphic. Each Play rewinds that same track entry instead of setting a new animation, and its
 * Complete handler hides the graphic again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;

public class Fireworks : MonoBehaviour
{
    [SerializeField] SkeletonGraphic m_skeletonGraphic;
    [SerializeField] CongratulationsWindow m_congratulationsWindow;
    [SerializeField] AudioClip m_sound;
    TrackEntry m_trackEntry;
    public float m_delay;
    void Start()
    {
        m_congratulationsWindow.m_fireworks.Add(this);

        m_trackEntry = m_skeletonGraphic.AnimationState.SetAnimation(0, "animation", false);
        m_trackEntry.Complete += trackEntry => m_skeletonGraphic.enabled = false;
        m_skeletonGraphic.enabled = false;
    }

    [ContextMenu("Play")]
    public void Play()
    {
        m_skeletonGraphic.enabled = false;
        StartCoroutine(PlayCoroutine());
    }

    IEnumerator PlayCoroutine()
    {
        yield return new WaitForSeconds(m_delay);
        SoundManager.instance.PlaySound(m_sound);
        m_skeletonGraphic.enabled = true;
        // Rewinding to zero restarts the existing non-looping entry from its first frame.
        m_trackEntry.TrackTime = 0;
        m_trackEntry.TimeScale = 1;
    }
}
