/*
 * Ends a level from the end-of-game panel. On exit it takes a life if the saved count allows,
 * saves the next-dialogue and played-match values, starts closing both linked dialogs and loads
 * the configured scene. On enable it polls the shared message-box busy flag every 0.1 seconds
 * until it clears.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Game.Data;
using Alvevo.Purchasing;
using MVC;

public class EndGameDialogue : MonoBehaviour
{
    public OutOfMovesDialogue_new NoMovesDialog;
    public TryAgainDialogue TryAgainDialog;
    public string MoveToScene;

    void OnEnable() {
            StartCoroutine (WaitForSplashes ());
    }

    public void ExitButton() {
            // The default of 1 means a missing saved count still counts as having a life, so one
            // is removed.
            if (PlayerPrefs.GetInt (SaveData.LivesAmount.ToString (), 1) > 0) {
                    LifeManager.instance.RemoveLife ();
            }

        SaveManager.instance.SaveInt (SaveData.NextDialogue, -1);
        SaveManager.instance.SaveInt (SaveData.PlayedMatchGame, 1);

        StartCoroutine(NoMovesDialog.CloseCR());
        StartCoroutine(TryAgainDialog.Close());

            GameSceneManager.Instance.LoadScene (MoveToScene);
    }

    IEnumerator WaitForSplashes(){
		while (GameView.Instance.msgBoxBusy) {
			yield return new WaitForSeconds (.1f);
        }
    }
}
