/*
 * Square gems use Tag as the name of a Spine skin. Start applies it, while Idle and Appear reapply
 * it, call Initialize(false) and queue the looping idle. A null or empty Tag keeps the current
 * skin.
 */
using UnityEngine;

public class SquareGemBehaviour : BaseGemBehaviour
{
    private void Start()
    {
        if(Tag!= null && Tag!= string.Empty)
        {
            Animation.skeleton.SetSkin(Tag);
        }
    }

    public override void Idle()
    {
        if (Tag != null && Tag != string.Empty)
        {
            Animation.skeleton.SetSkin(Tag);
            Animation.Initialize(false);
        }


        // AddAnimation queues idle behind the current entry rather than replacing it.
        Animation.state.AddAnimation(0, IDLE_ANIMATION_NAME, true, 0);
    }

    public override void Appear()
    {
        if (Tag != null && Tag != string.Empty)
        {
            Animation.skeleton.SetSkin(Tag);
            Animation.Initialize(false);
        }

        Animation.state.AddAnimation(0, IDLE_ANIMATION_NAME, true, 0);
      
    }

    private void Update()
    {
    }
}
