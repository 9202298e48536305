/*
 * Shows a confirmation message and wires the yes and no buttons to the given actions. Either
 * button runs its action and then After, which removes all listeners, clears the active flag and
 * hides the dialogue.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ConfirmationDialogue : BaseDialogue
{
    public Image Preview;
    public Text Text;
    public Text GPoint;
    
    public delegate void YesButtonClick();
    
    public YesButtonClick OnConfirm;
    public void StopDialog()
    {
        After();
    }

    public void ShowDialog(string text, string text2,Action yesAction,Action noAction=null)
    {
        ShowDialog(text, yesAction, noAction);
    }
    
    public void ShowDialog(string text,Action yesAction,Action noAction=null)
    {
        Show();
        Text.text = text;
        // Show and the text update run on every call, but the listeners are added only once per
        // open cycle, so a second call while open does not stack handlers.
        if (_active)
            return;
        if (YesButton != null)
        {
            YesButton.onClick.AddListener(()=> {
                yesAction();
                After();
            });
        }

        if (NoButton != null)
        {
            NoButton.onClick.AddListener(()=> {
                    // noAction is optional; when it is null, No still closes the dialogue.
                    if (noAction != null)
                        noAction();
                    After();
            }); 
        }

        _active = true;
    }

    public void After()
    {
        YesButton.onClick.RemoveAllListeners();
        NoButton.onClick.RemoveAllListeners();
        _active = false;
        Hide();
    }
}
