/*
 * Sells extra moves for coins. ShowCount counts purchases up to 2 and picks the first or repeat
 * screen on enable. Each purchase sets the current moves, deducts the price and closes. At
 * ShowCount 0 or 1 a purchase also raises the price by 300 and advances ShowCount; at 2 both stay
 * fixed. With too few coins the shop opens. Close shows the try-again screen, or at one life or
 * fewer takes a life and loads the main scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using MVC;
using Game.Data;

public class OutOfMovesDialogue_new : MonoBehaviour
{
    #region //Переменные и Ссылки

    public Text PriceForMovesText;
    /// <summary>
    /// Starting price: 900, then 1200 after the first purchase and 1500 after the second.
    /// </summary>
    public int PriceForMoves = 900;

    public GameObject TryAgainScreen;
    public GameObject Moves1Screen;
    public GameObject Moves2Screen;
    public Text Moves2ScreenText;

    public ShopWindow shop;

    public string OpenAnimation;
    public string CloseAnimation;


    [SerializeField]
    int ShowCount = 0;

    public bool isFirstTime = true;


    #endregion

    #region //Unity

    void OnEnable()
    {
        StartCoroutine(WaitForSplashes());
        // The coroutine's first busy check runs before this flag is set, so a free message box
        // opens the dialogue at once.
        GameView.Instance.msgBoxBusy = true;
        PriceForMovesText.text = PriceForMoves.ToString();
        
        if (ShowCount == 0)
        {
            Moves1Screen.SetActive(true);
            Moves2Screen.SetActive(false);
        }
        else
        {
            Moves1Screen.SetActive(false);
            Moves2Screen.SetActive(true);
            Moves2ScreenText.text = ShowCount.ToString();
        }
    }

    #endregion

    #region //Публичные функции

    public void AddMoves(int movesAdded)
    {
        switch (ShowCount)
        {
            // e.g. at ShowCount 0 with 1000 coins and price 900: moves are set, ShowCount becomes
            // 1, coins drop to 100 and the price rises to 1200.
            case 0:
                int coins = PlayerPrefs.GetInt(SaveData.CoinsAmount.ToString());
                if (coins >= PriceForMoves)
                {
                    GameStatus.CurrentMoves = movesAdded;
                    ShowCount++;
                    SaveManager.instance.SaveInt(SaveData.CoinsAmount, coins - PriceForMoves);
                    PriceForMoves += 300;
                    StartCoroutine(CloseCR());
                }
                else
                {
                    ShopWindow.instance.OpenWindow(0, null);
                }
                break;
            case 1:
                int coins1 = PlayerPrefs.GetInt(SaveData.CoinsAmount.ToString());
                if (coins1 >= PriceForMoves)
                {
                    GameStatus.CurrentMoves = movesAdded;
                    ShowCount++;
                    SaveManager.instance.SaveInt(SaveData.CoinsAmount, coins1 - PriceForMoves);
                    PriceForMoves += 300;
                    // The second purchase also spawns one special, passing type value 7.
                    StartCoroutine(AddSpecialWithDelay(7, 0.5f, 1));
                    StartCoroutine(CloseCR());
                }
                else
                {
                    ShopWindow.instance.OpenWindow(0, null);
                }
                break;
            case 2:
                int coins2 = PlayerPrefs.GetInt(SaveData.CoinsAmount.ToString());
                if (coins2 >= PriceForMoves)
                {
                    GameStatus.CurrentMoves = movesAdded;
                    // At ShowCount 2, two specials are spawned one second apart and ShowCount and
                    // price stay unchanged, so further purchases repeat this case.
                    StartCoroutine(AddSpecialWithDelay(7, 1f, 2));
                    SaveManager.instance.SaveInt(SaveData.CoinsAmount, coins2 - PriceForMoves);
                    StartCoroutine(CloseCR());
                }
                else
                {
                    ShopWindow.instance.OpenWindow(0, null);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Creates amount specials, waiting delay seconds after each one, including the last.
    /// </summary>
    private IEnumerator AddSpecialWithDelay(int type, float delay, int amount)
    {
        for (int i = 0; i < amount; i++)
        {
            GameView.Instance.app.model.CreateSpecial(type);
            yield return new WaitForSeconds(delay);
        }
    }

    /// <summary>
    /// Reads the in-memory life count: more than 1 shows the try-again screen and closes. Otherwise
    /// it saves one life fewer, sets the open-lives-window value and loads MainScene.
    /// </summary>
    public void Close()
    {
        if (SaveManager.instance.m_intsData[SaveData.LivesAmount] > 1)
        {
            TryAgainScreen.SetActive(true);
            StartCoroutine(CloseCR());
        }
        else
        {
            SaveManager.instance.SaveIntAdd(SaveData.LivesAmount, -1);
            SaveManager.instance.m_intsData[SaveData.OpenLivesWindow] = 1;
            GameSceneManager.Instance.LoadScene("MainScene");
        }
    }

    /// <summary>
    /// Clears the busy flag at once, plays the close animation and deactivates after a fixed
    /// one-second wait.
    /// </summary>
    public IEnumerator CloseCR()
    {
        GameView.Instance.msgBoxBusy = false;
        GetComponent<Animation>().Play(CloseAnimation);
        yield return new WaitForSeconds(1);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// If coins still fall short of the current price when the shop closes, the dialogue ends
    /// through Close; with enough coins it stays open for another purchase.
    /// </summary>
    public void ShopClose()
    {
        int CurrentCoins = PlayerPrefs.GetInt(SaveData.CoinsAmount.ToString(), 0);
        print("CurrentCoins = " + CurrentCoins);
        if (CurrentCoins < PriceForMoves)
        {
            Close();
        }
    }

    //----------------------//
    //Корутина, отвечающая за задержку появление диалога
    IEnumerator WaitForSplashes()
    {
        while (GameView.Instance.msgBoxBusy)
        {
            yield return new WaitForSeconds(.1f);
        }

        GetComponent<Animation>().Play(OpenAnimation);
    }
    //----------------------//
    #endregion
}
