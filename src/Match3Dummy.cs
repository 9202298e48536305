/*
 * Five seconds after starting, it records the results of a match-3 round (first game and played
 * flags, one more cone, 100 coins, and level, dialogue and present progress), then loads
 * MainScene.
 */
using System.Collections;
using UnityEngine;
public class Match3Dummy : MonoBehaviour
{
    private IEnumerator Start()
    {
        yield return new WaitForSeconds(5);
        SaveManager.instance.SaveInt(SaveData.FirstGame, 1);
        SaveManager.instance.SaveIntAdd(SaveData.ConesAmount, 1);
        // With no saved level the first round sets level 2, dialogue 1 and present 0; later rounds
        // add one to the level and set dialogue to -1.
        if (!PlayerPrefs.HasKey(SaveData.NextLevel.ToString()))
        {
            SaveManager.instance.SaveInt(SaveData.NextDialogue, 1);
            SaveManager.instance.SaveInt(SaveData.NextLevel, 2);
            SaveManager.instance.SaveInt(SaveData.NextPresent, 0);
        }
        else
        {
            SaveManager.instance.SaveIntAdd(SaveData.NextLevel, 1);
            SaveManager.instance.SaveInt(SaveData.NextDialogue, -1);
        }
        SaveManager.instance.SaveInt(SaveData.PlayedMatchGame, 1);
        SaveManager.instance.SaveIntAdd(SaveData.CoinsAmount, 100);
        GameSceneManager.Instance.LoadScene("MainScene");
    }
}
