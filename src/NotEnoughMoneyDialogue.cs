/*
 * Dialogue built on BaseDialogue: in Start it wires the inherited Yes button to open the game
 * through the city controller and the No button to hide the dialogue. Any button left unassigned
 * is skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using Server;

public class NotEnoughMoneyDialogue : BaseDialogue
{
    public Image Preview;
    public Text Text;

    void YesAction()
    {
		CityController.GetInstance().OpenGame();
    }

    void NoAction()
    {
        Hide();
    }

    void Start ()
    {
        if (YesButton != null)
        {
            YesButton.onClick.AddListener(() =>
            {
                YesAction();
            });
        }

        if (NoButton != null)
        {
            NoButton.onClick.AddListener(() =>
            {
                NoAction();
            });
        }
    }

    void Update ()
    {
    }
}
