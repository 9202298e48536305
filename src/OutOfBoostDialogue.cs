/*
 * Offers one boost for coins. On enable it fills the icon, description and amount from its
 * BoostData, marks the shared message box busy and plays the open animation once the box is free.
 * AddBoost charges Price, adds the given count to the stored counter for the boost's type, sets it
 * as the start boost and closes. Without enough coins it opens the shop, whose close callback
 * retries with 3 boosts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using MVC;

public class OutOfBoostDialogue : MonoBehaviour {

	public Text PriceText;
	public Image Icon;
	public Text Description;
	public Text Amoun;
	public BoostData Data;

	public int Price = 1000;

	public string OpenAnimation;
	public string CloseAnimation;

    public GameController Controller;

	void OnEnable() 
	{
		DisplayData ();

		// StartCoroutine runs the coroutine up to its first yield at once, so the busy check
		// happens before this dialogue sets the flag, and a free box opens it immediately.
		StartCoroutine (WaitForSplashes ());
        GameView.Instance.msgBoxBusy = true;
        PriceText.text = Price.ToString();
	}

	void OnDisable()
	{
		DisplayData ();
	}

    void DisplayData()
	{
		if (Data != null) 
		{
			Icon.sprite = Data.Icon;
			Icon.SetNativeSize ();

			Description.text = Data.Description;
			// e.g. an amount of 3 shows "x3".
			Amoun.text = "x" + Data.amount;
		}
	}

	public void AddBoost(int value)
    {
        // No default is given, so a missing coin key reads as 0.
        int coins = PlayerPrefs.GetInt(SaveData.CoinsAmount.ToString());

        if (coins >= Price)
        {
            // Only these six types credit a counter, with Shuffle going to SwirlAndShebertCount;
            // any other type still charges coins and sets the start boost.
            if (Data.Type == BoostData.BoostType.Scoop)
            {
                PlayerPrefs.SetInt(SaveData.ScoopCountBoost.ToString(),
                    PlayerPrefs.GetInt(SaveData.ScoopCountBoost.ToString()) + value);
            }
            else if (Data.Type == BoostData.BoostType.AddMoves)
            {
                PlayerPrefs.SetInt(SaveData.AddMovesCount.ToString(),
                    PlayerPrefs.GetInt(SaveData.AddMovesCount.ToString()) + value);
            }
            else if (Data.Type == BoostData.BoostType.ChillOut)
            {
                PlayerPrefs.SetInt(SaveData.ChillOutCount.ToString(),
                    PlayerPrefs.GetInt(SaveData.ChillOutCount.ToString()) + value);
            }
            else if (Data.Type == BoostData.BoostType.Rainbow)
            {
                PlayerPrefs.SetInt(SaveData.RainbowCounts.ToString(),
                    PlayerPrefs.GetInt(SaveData.RainbowCounts.ToString()) + value);
            }
            else if (Data.Type == BoostData.BoostType.Rocket)
            {
                PlayerPrefs.SetInt(SaveData.RocketCount.ToString(),
                    PlayerPrefs.GetInt(SaveData.RocketCount.ToString()) + value);
            }
            else if (Data.Type == BoostData.BoostType.Shuffle)
            {
                PlayerPrefs.SetInt(SaveData.SwirlAndShebertCount.ToString(),
                    PlayerPrefs.GetInt(SaveData.SwirlAndShebertCount.ToString()) + value);
            }

            // e.g. 1500 coins at Price 1000 leaves 500.
            SaveManager.instance.SaveInt(SaveData.CoinsAmount, coins - Price);

            GameModel.startBoost = Data;
            Controller.app.view.UpdateBoosts();
            StartCoroutine(CloseCR());
        }
        else
        {
            ShopWindow.instance.OpenWindow(0, ShopClose);
        }
    }
    public void Close()
    {
        StartCoroutine(CloseCR());
    }

    /// <summary>
    /// Clears the busy flag at once so a waiting dialogue can open, plays the close animation and
    /// deactivates after a fixed one-second wait.
    /// </summary>
    public IEnumerator CloseCR()
    {
        GameView.Instance.msgBoxBusy = false;
        GetComponent<Animation>().Play(CloseAnimation);
        yield return new WaitForSeconds(1);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs when the shop closes: it retries with 3 boosts only if coins now cover Price, otherwise
    /// the dialogue stays open.
    /// </summary>
    public void ShopClose()
    {
        int CurrentCoins = PlayerPrefs.GetInt(SaveData.CoinsAmount.ToString(), 0);
        print("CurrentCoins = " + CurrentCoins);
        if (CurrentCoins >= Price)
        {
            AddBoost(3);
        }
    }

    IEnumerator WaitForSplashes()
    {
        while (GameView.Instance.msgBoxBusy)
        {
            yield return new WaitForSeconds(.1f);
        }

        GetComponent<Animation>().Play(OpenAnimation);
    }
}
