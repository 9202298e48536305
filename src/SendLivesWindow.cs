/*
 * SendLife sends a life through every profile card in the inherited card list; Awake publishes the
 * static instance.
 */
using UnityEngine;
using UnityEngine.UI;


public class SendLivesWindow : ManageLivesWindow
{
    public static SendLivesWindow instance;


    protected override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public void SendLife()
    {
        foreach (FacebookProfileCard card in m_cardsList)
        {
            card.SendLife();
        }
    }
}
