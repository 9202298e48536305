/*
 * Shows the boost unlocked at the player's current level each time the window is enabled, and
 * hides itself when no boost matches.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnlockBoostWindow : MonoBehaviour
{
    public Image Icon;
    public Text description;
    public Text amount;
    public List<BoostData> boostsData = new List<BoostData>();


    void OnEnable()
    {
        BoostData data=currentLevelBoost();
        if (data != null)
        {
            Icon.sprite = data.Icon;
            description.text = data.Description;
            // For example, an amount of 3 displays as "x3".
            amount.text = "x"+data.amount;
        }
        else { Close(); }
    }

    BoostData currentLevelBoost() 
    {
        int playerLevel = GameView.Instance.app.model.Level;
        for (int i = 0; i < boostsData.Count; i++) 
        {
            // Needs an exact level match, and the first matching entry in list order wins.
            if (boostsData[i].LevelUnlocked == playerLevel) { return boostsData[i]; }
        }
        return null;
    }

    public void Close() { gameObject.SetActive(false); }
}
