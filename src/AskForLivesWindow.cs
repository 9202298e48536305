/*
 * Publishes itself as the static instance after base setup, then asks each listed profile card for
 * a life.
 */
using UnityEngine;
using TMPro;

public class AskForLivesWindow : ManageLivesWindow
{
    public static AskForLivesWindow instance;

    protected override void Awake()
    {
        base.Awake();
        instance = this;
    }

    public void AskLife()
    {
        foreach (FacebookProfileCard friend in m_cardsList)
            friend.AskLife();
    }
}
