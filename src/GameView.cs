using System.Collections.Generic;
using thelab.mvc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The match level's view: the board's blocks, the message-box flags, the coins and boost counts.
/// </summary>
public class GameView : View<MVC.Game>
{
    public static GameView Instance;

    public static List<BlockBehaviour> BlocksData = new List<BlockBehaviour>();

    /// <summary>
    /// Set while a message box is showing; the next one waits for it.
    /// </summary>
    public bool msgBoxBusy;
    public bool isCloseToDestroy;

    public Text CoinsText;

    /// <summary>
    /// One text per BoostData.BoostType, in its order.
    /// </summary>
    public Text[] BoostCounts = new Text[0];

    static readonly SaveData[] BoostKeys =
    {
        SaveData.ScoopCountBoost, SaveData.AddMovesCount, SaveData.ChillOutCount,
        SaveData.RainbowCounts, SaveData.RocketCount, SaveData.SwirlAndShebertCount
    };

    void Awake()
    {
        Instance = this;
    }

    public void UpdateCoins(int coins)
    {
        CoinsText.text = coins.ToString();
    }

    public void UpdateBoosts()
    {
        for (int i = 0; i < BoostCounts.Length; i++)
        {
            BoostCounts[i].text = PlayerPrefs.GetInt(BoostKeys[i].ToString()).ToString();
        }
    }
}
