/*
 * Drives the Spine animations of one board piece. Selecting it loops "active" and deselecting
 * loops "idle". Blasting deselects the piece, sets its z to 200 and plays a one-shot "blast". The
 * order and fly coroutines play one-shot clips and wait for them to finish. Show and Hide switch
 * visibility by scale. Subclasses override Idle, Appear, SelectBlock, Disappear and GetMatchBlocks
 * to use their own clip names or skins.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

[System.Serializable]
public class BaseGemBehaviour : MonoBehaviour
{
    public Spine.Unity.SkeletonAnimation Animation;
    public Sprite OrderIcon;
    
    protected const string BLAST_ANIMATION_NAME = "blast";
    protected const string IDLE_ANIMATION_NAME = "idle";
    protected const string ACTIVE_ANIMATION_NAME = "active";
    
    public string Tag = string.Empty;

    private bool locked;

    public bool Locked;

    public bool selected;

    /// <summary>
    /// Does nothing when the skeleton or its state is missing; otherwise it runs EDissappear as a
    /// coroutine on this component.
    /// </summary>
    public virtual void Blast()
    {

        if(Animation != null && Animation.state != null)
        {
            StartCoroutine(EDissappear());
        }
    }

    public void Hide()
    {
        // A zero scale hides the piece but leaves the GameObject active, so its coroutines and
        // components keep running.
        transform.localScale = Vector3.zero;
    }

    public void Show()
    {
       transform.localScale = Vector3.one;
    }

    public IEnumerator StartOrderComplete()
    {
        // All tracks are cleared first so that "order" starts from a clean state and nothing is
        // queued after it; callers yield this coroutine to wait for the clip to end.
        Animation.state.ClearTracks();
        
        var track = Animation.state.SetAnimation(0,"order",false);

        yield return new Spine.Unity.WaitForSpineAnimationComplete(track);
    }

    public IEnumerator StartFly()
    {
        // Unlike StartOrderComplete, no tracks are cleared; SetAnimation replaces only what is on
        // track 0.
        var track = Animation.state.SetAnimation(0,"fly_to_order",false);

        yield return new Spine.Unity.WaitForSpineAnimationComplete(track);
    }

    public IEnumerator EDissappear()
    {
        // Deselecting first resets the selected flag. Any looping idle that SelectBlock starts is
        // replaced at once by the blast below.
        SelectBlock(false);

        var pos = transform.position;
        // Only z is changed; x and y keep the piece's current world position.
        pos.z = 200;

        transform.position = pos;

        var track = Animation.state.SetAnimation(0, BLAST_ANIMATION_NAME, false);
        yield return new Spine.Unity.WaitForSpineAnimationComplete(track);
    }

    public virtual void Disappear()
    {

    }

    public virtual void SelectBlock(bool select)
    {
        // The flag is updated before the skeleton check, so later calls compare against the
        // requested state even on a piece without animation state.
        if(select == selected)
        {
            return;
        }

        selected = select;

        if(Animation == null || Animation.state == null)
        {
            return;
        }

        // This is null when track 0 is empty; in that case neither early return fires and the
        // looping clip is set.
        var name = Animation.state.GetCurrent(0)?.Animation.Name;

        if(select && name == ACTIVE_ANIMATION_NAME)
        {
            return;
        }

        if(!select && name == IDLE_ANIMATION_NAME)
        {
            return;
        }

        if(select)
        {
            Animation.state.SetAnimation(0, ACTIVE_ANIMATION_NAME, true);
        }
        else
        {
            Animation.state.SetAnimation(0, IDLE_ANIMATION_NAME, true);
        }
    }

    /// <summary>
    /// Values above 5 count as special; for example, 6 is special and 5 is not.
    /// </summary>
    public static bool IsSpecialType(int Type) { return Type > 5; }

    public virtual void Idle()
    {

        // Needs a current entry on track 0; a piece whose track is empty is left unanimated.
        if(Animation == null || Animation.state == null || Animation.state.GetCurrent(0) == null)
        {
            return;
        }

        if(Animation.state.GetCurrent(0).Animation.name == IDLE_ANIMATION_NAME)
        {
            return;
        }
        Animation.state.ClearTracks();

        Animation.state.SetAnimation(0, IDLE_ANIMATION_NAME , true);
    }

    public virtual IEnumerator EAppear()
    {
        Debug.Log("EAPPEAR");
        yield break;
    }

    public virtual void Appear()
    {
        Debug.Log("APPEAR");
        Animation.state.ClearTracks();

        // Because the tracks were just cleared, nothing is queued ahead of idle, so it starts at
        // once and loops.
        Animation.state.AddAnimation(0, IDLE_ANIMATION_NAME, true, 0);


        locked = true;
    }

    public virtual List<BlockBehaviour> GetMatchBlocks(BlockBehaviour block, List<BlockBehaviour> list, int x, int y)
    {
        // The base version matches only the given block; list, x and y are ignored.
        return new List<BlockBehaviour>() { block };
    }
}
