/*
 * Line gems choose clip names from Tag. "Vertical" adds the suffix "_vertical" and "Horisontal"
 * adds "_horizontal" to the idle and appear names. Any other Tag gives no suffix, and most methods
 * then skip the idle loop. Disappear plays the one-shot blast and then calls OnEnable to queue the
 * suffixed idle behind it.
 */
using UnityEngine;

public class LineMatchGemBehaviour : BaseGemBehaviour
{
    public const string Vertical = "Vertical";
    public const string Horisontal = "Horisontal";

    public const string HorisontalSuffix = "_horizontal";
    public const string VerticalSuffix = "_vertical";

    #region NEW_SPINE

    public override void Disappear()
    {
        Animation.state.ClearTracks();

        Animation.state.SetAnimation(0, BLAST_ANIMATION_NAME, false);

        OnEnable();
    }
    
    public  override void  SelectBlock(bool select)
    {
        // With an empty Tag, selection leaves the animation untouched.
        if (Tag == string.Empty)
            return;
        
        if (select)
        {
            Animation.state.ClearTracks();
            Animation.state.SetAnimation(0, ACTIVE_ANIMATION_NAME, true);
        }
        else
        {
            // For example, Tag "Vertical" queues "idle_vertical" below.
            string suffix = string.Empty;
            if (Tag == Vertical)
                suffix = VerticalSuffix;

            if (Tag == Horisontal)
                suffix = HorisontalSuffix;

            // Clearing only when "active" is playing lets the queued idle start at once; any other
            // current clip plays out before the idle begins.
            if (Animation.state.GetCurrent(0) != null &&
                Animation.state.GetCurrent(0).Animation.name == ACTIVE_ANIMATION_NAME)
            {
                Animation.state.ClearTracks();
            }
            
            if(suffix!= string.Empty)
                Animation.state.AddAnimation(0, IDLE_ANIMATION_NAME + suffix, true, 0);
        }
        
    }

    /// <summary>
    /// Unity also calls this whenever the component is enabled. AddAnimation queues the idle after
    /// the current entry instead of cutting it off.
    /// </summary>
    public void OnEnable()
    {
        string suffix = string.Empty;
        
        if (Tag == Vertical)
            suffix = VerticalSuffix;

        if (Tag == Horisontal)
            suffix = HorisontalSuffix;


        if(suffix != string.Empty)
          Animation.state.AddAnimation(0, IDLE_ANIMATION_NAME + suffix, true, 0);
    }

    /// <summary>
    /// SetAnimation replaces track 0 at once; with no suffix the track is left as it is.
    /// </summary>
    public override void Idle()
    {

        string suffix = string.Empty;
        
        if (Tag == Vertical)
            suffix = VerticalSuffix;

        if (Tag == Horisontal)
            suffix = HorisontalSuffix;


        if (suffix != string.Empty)
            Animation.state.SetAnimation(0, IDLE_ANIMATION_NAME + suffix, true);
    }

    public override void Appear()
    {
        string suffix = string.Empty; 
        
        Debug.Log(Tag);
        
        Debug.Log("!!!!");
        
        if (Tag == Vertical)
            suffix = VerticalSuffix;

        if (Tag == Horisontal)
            suffix = HorisontalSuffix;

        Debug.Log("APPERA");
        Debug.Log(suffix);
        // A suffixed Tag plays "appear" plus the suffix once and then loops idle; any other Tag
        // loops "active" instead.
        if (suffix != string.Empty)
        {
            Animation.state.SetAnimation(0, "appear"+suffix, false);
            Animation.state.AddAnimation(0, IDLE_ANIMATION_NAME + suffix, true, 0);
        }
        else
        {
            Animation.state.SetAnimation(0, ACTIVE_ANIMATION_NAME, true);
        }
    }  
    
    #endregion
}
