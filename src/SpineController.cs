/*
 * Plays a one-shot Spine animation after a delay without sound. Start sets the animation once and
 * hides the graphic, and Play rewinds that same track entry. m_hideOnComplete decides whether the
 * graphic stays shown on completion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;

public class SpineController : MonoBehaviour
{
    [SerializeField] SkeletonGraphic m_skeletonGraphic;
    TrackEntry m_trackEntry;
    public float m_delay;
    public bool m_hideOnComplete = true;
    public void Start()
    {
        m_trackEntry = m_skeletonGraphic.AnimationState.SetAnimation(0, "animation", false);
        // The flag is read when Complete fires, not at Start, so a later change still applies.
        m_trackEntry.Complete += trackEntry => m_skeletonGraphic.enabled = !m_hideOnComplete;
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
        m_skeletonGraphic.enabled = true;
        m_trackEntry.TrackTime = 0;
        m_trackEntry.TimeScale = 1;
    }
}
