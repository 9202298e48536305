/*
 * Relays a variant button press to the decoration picker, which matches this transform, and
 * advances the tutorial to step 3.
 */
using UnityEngine;

public class DecorationVariationButton : MonoBehaviour {
    public void ButtonPress()
    {
        DecorationManager.instance.SelectButton(transform);

		if (TutorialManager.instance.m_isTutorial)
		{
        	TutorialManager.instance.SetTutorial(3);
		}        
    }
}
