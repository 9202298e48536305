/*
 * Runs the end-of-level sequence when the object is enabled. OnEnable waits for any message box to
 * clear, fills the coin, cone and lives counters from saved data, decides whether a booster offer
 * applies, and then starts AllGoalsCompleteAnimation. That coroutine plays the open and close
 * animations and waits until the controller reports game over and the view is close to destroy. It
 * then shows the win screen and counts the rewards up while adding them to the save. Finally it
 * waits on the booster window before enabling tap-to-load on the fade screen, and TakeBoostButton
 * is what releases that wait once the window is open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AllGoalsCompleteDialogue : MonoBehaviour
{
    [Header("Animations")]
    public string OpenAnimation;
    public string CloseAnimation;
    public GameObject wellPlayedAnimation;
    public GameObject ManClappingAnimation;
    [Header("Coins and Cones")]
    public GameObject Coins;
    public Text CoinsCount;
    public Text ConesCount;
    public Text LivesCount;
    [Header("Windows")]
    public GameObject SideBar;
    public GameObject GameUI;
    public GameObject BoostWindow;
    public OrderUi Orders;
    [Header("Audio")]
    public Sound OpenSound;
    public Sound CloseSound;
    [Header("Setup")]
    public float delay;
    [Header("Other")]
    public GameObject FadeScreen;
    public GameController controller;
    public string NextSceneName = "start_screen";
    /// <summary>
    /// Starts true so the booster loop is skipped unless CheckBoosterLevel clears it.
    /// </summary>
    private bool BoostTaken = true;

    private void OnEnable()
    {
        StartCoroutine(WaitForSplashes());
    }

    /// <summary>
    /// Polls every 0.1 s so the reward display does not start while GameView is still showing a
    /// message box.
    /// </summary>
    IEnumerator WaitForSplashes()
    {
        while (GameView.Instance.msgBoxBusy)
        {
            yield return new WaitForSeconds(0.1f);
        }
        CoinsCount.text = SaveManager.instance.m_intsData[SaveData.CoinsAmount].ToString();
        ConesCount.text = SaveManager.instance.m_intsData[SaveData.ConesAmount].ToString();
        LivesCount.text = SaveManager.instance.m_intsData[SaveData.LivesAmount].ToString();
 
        // The collected reward is set to 100 here, and that value is what is later shown on the
        // coin view, animated in the counter and added to the saved coin total.
        controller.app.model.coinsCollected = 100;
        CheckBoosterLevel();
        GameView.Instance.UpdateCoins((int)controller.app.model.coinsCollected);
        StartCoroutine(AllGoalsCompleteAnimation());
        yield break;
    }

    /// <summary>
    /// Only levels 0 and 6 clear BoostTaken; on every other level the booster window stays hidden
    /// and the final wait in AllGoalsCompleteAnimation ends at once.
    /// </summary>
    void CheckBoosterLevel()
    {
        if (controller.app.model.Level == 0)
        {
            BoostTaken = false;
        }

        if (controller.app.model.Level == 6)
        {
            BoostTaken = false;
        }
    }

    IEnumerator AllGoalsCompleteAnimation()
    {
        FadeScreen.SetActive(true);
		SoundManager.instance.FadeAmbientVolume(0.5f, 3f);
        // The delay field controls both the time the open animation stays up and the pause after
        // the coins are shown.
        GetComponent<Animation>().Play(OpenAnimation);
        AudioManager.Main.PlayNewSound("ShowDialog", false, false, null);
        yield return new WaitForSeconds(delay);
        GetComponent<Animation>().Play(CloseAnimation);
        AudioManager.Main.PlayNewSound("HideDialog", false, false, null);
        Orders.OrderContainerView.gameObject.SetActive(false);
        if (SideBar.GetComponentInChildren<CollectContainer>())
        {
            SideBar.GetComponentInChildren<CollectContainer>().gameObject.SetActive(false);
        }
        Coins.SetActive(true);
        FadeScreen.SetActive(false);
        yield return new WaitForSeconds(delay);
        // Checked once per frame; both GameOver and isCloseToDestroy must be true before the win
        // screen appears.
        do
        {
            yield return new WaitForEndOfFrame();
        } while (controller.GameOver != true || controller.app.view.isCloseToDestroy != true);
        print("is close to destroy, showing the screen");
        FadeScreen.SetActive(true);
        AudioManager.Main.PlayNewSound("Win Sound", false, false, null);
        wellPlayedAnimation.SetActive(true);
        ManClappingAnimation.SetActive(true);
        yield return new WaitForSeconds(5f);
        SideBar.GetComponent<Animation>().Play("LeftBar_close");
        GameUI.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < wellPlayedAnimation.transform.childCount; i++)
        {
            wellPlayedAnimation.transform.GetChild(i).gameObject.SetActive(true);
        }
        // The start value is read before SaveIntAdd runs, so the counter animates from the old
        // total to the new one: with 250 saved and 100 collected it counts 250 up to 350.
        StartCoroutine(Collect(SaveManager.instance.m_intsData[SaveData.CoinsAmount], (int)controller.app.model.coinsCollected, CoinsCount, "CoinCollect"));
        SaveManager.instance.SaveIntAdd(SaveData.CoinsAmount, (int)controller.app.model.coinsCollected);
        StartCoroutine(Collect(SaveManager.instance.m_intsData[SaveData.ConesAmount], 1, ConesCount, "ConeCollect"));
        SaveManager.instance.SaveIntAdd(SaveData.ConesAmount, 1);
        yield return new WaitForSeconds(2);
        FadeScreen.SetActive(false);
        yield return new WaitForSeconds(2);
        wellPlayedAnimation.SetActive(false);
        ManClappingAnimation.SetActive(false);
        FadeScreen.SetActive(true);
        SoundManager.instance.FadeAmbientVolume(1f, 3f);
        // If the window opens, the loop below holds the sequence until TakeBoostButton sets
        // BoostTaken back to true.
        if (BoostTaken == false)
        {
            BoostWindow.SetActive(true);
        }
        do
        {
            yield return new WaitForEndOfFrame();
        } while (BoostTaken == false);

        FadeScreen.GetComponent<LoadNextSceneOnTap>().isEnableLoadOnTap = true;
        FadeScreen.GetComponent<LoadNextSceneOnTap>().TapText.SetActive(true);
    }

    public void TakeBoostButton()
    {
        BoostTaken = true;
    }

    /// <summary>
    /// Counts inclusively from startValue to startValue + coinsAmount, so an amount of 1 shows two
    /// values and plays the sound twice. Each step waits at least one frame.
    /// </summary>
    IEnumerator Collect(int startValue, int coinsAmount, Text txtField, string SoundName)
    {
        for (int i = startValue; i <= startValue + coinsAmount; i++)
        {
            txtField.text = i.ToString();
            AudioManager.Main.PlayNewSound(SoundName, false, false, null);
            yield return new WaitForSeconds(0.001f);
        }
    }
}
