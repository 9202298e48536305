/*
 * Caches saved progress in two dictionaries keyed by SaveData, one for ints and one for strings,
 * loaded from PlayerPrefs on Awake. SaveX calls update the cache and write the key through to
 * PlayerPrefs, while SetX calls change only the cache until a later SaveX or Save writes it. The
 * sentinels -1000 and "null" mean "keep the cached value", which Save uses to write out every
 * loaded key. Reading or adding to a key not registered in Awake throws KeyNotFoundException.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class SaveManager : MonoBehaviour
{
    public static SaveManager instance;

    [Header("Set At Realtime Only")]
    [SerializeField]
    private SaveData m_saveData;
    [SerializeField]
    private string m_saveString;
    [SerializeField]
    private int m_saveInt;

    public Dictionary<SaveData, int> m_intsData = new Dictionary<SaveData, int>();
    public Dictionary<SaveData, string> m_stringsData = new Dictionary<SaveData, string>();


    private void Awake()
    {
        // Only the first instance becomes the shared one, but every instance fills and loads its
        // own dictionaries.
        if (instance == null)
        {
            instance = this;
        }
        // Dictionary.Add throws on a duplicate key, so each SaveData value may appear only once
        // here. OpenLivesWindow is registered, but neither Load nor Save touches it, so it starts
        // at 0 on each run.
        m_intsData.Add(SaveData.AmountCompletedTasks, 0);
        m_intsData.Add(SaveData.CoinsAmount, 0);
        m_intsData.Add(SaveData.ConesAmount, 0);
        m_intsData.Add(SaveData.FirstGame, 0);
        m_intsData.Add(SaveData.LivesAmount, 0);
        m_intsData.Add(SaveData.NextDialogue, 0);
        m_intsData.Add(SaveData.NextLevel, 0);
        m_intsData.Add(SaveData.NextPresent, 0);
        m_intsData.Add(SaveData.PlayedMatchGame, 0);
        m_intsData.Add(SaveData.PresentBarAmount, 0);
        m_intsData.Add(SaveData.ScoopCount, 0);
        m_intsData.Add(SaveData.TaskCompleted, 0);
        m_intsData.Add(SaveData.OpenLivesWindow, 0);
        m_intsData.Add(SaveData.FeedUnlocked, 0);
        m_intsData.Add(SaveData.PhotosUnlocked, 0);
        m_intsData.Add(SaveData.FriendsUnlocked, 0);
        m_intsData.Add(SaveData.FriendsArrowTutorial, 0);
        m_intsData.Add(SaveData.LetterOpened, 0);
        m_intsData.Add(SaveData.CurrLetter, 0);
        

        m_stringsData.Add(SaveData.AvailableTasks, string.Empty);
        m_stringsData.Add(SaveData.NextLifeTime, string.Empty);
        m_stringsData.Add(SaveData.PlayerName, string.Empty);
        Load();
    }
    /// <summary>
    /// For unsaved keys, some defaults differ from the Awake placeholders: lives 5, NextDialogue
    /// -1, NextLevel 1, TaskCompleted -1 and PlayerName Player.
    /// </summary>
    private void Load()
    {
        m_intsData[SaveData.AmountCompletedTasks] = PlayerPrefs.GetInt(SaveData.AmountCompletedTasks.ToString(), 0);
        m_intsData[SaveData.CoinsAmount] = PlayerPrefs.GetInt(SaveData.CoinsAmount.ToString(), 0);
        m_intsData[SaveData.ConesAmount] = PlayerPrefs.GetInt(SaveData.ConesAmount.ToString(), 0);
        m_intsData[SaveData.FirstGame] = PlayerPrefs.GetInt(SaveData.FirstGame.ToString(), 0);
        m_intsData[SaveData.LivesAmount] = PlayerPrefs.GetInt(SaveData.LivesAmount.ToString(), 5);
        m_intsData[SaveData.NextDialogue] = PlayerPrefs.GetInt(SaveData.NextDialogue.ToString(), -1);
        m_intsData[SaveData.NextLevel] = PlayerPrefs.GetInt(SaveData.NextLevel.ToString(), 1);
        m_intsData[SaveData.NextPresent] = PlayerPrefs.GetInt(SaveData.NextPresent.ToString(), 0);
        m_intsData[SaveData.PlayedMatchGame] = PlayerPrefs.GetInt(SaveData.PlayedMatchGame.ToString(), 0);
        m_intsData[SaveData.PresentBarAmount] = PlayerPrefs.GetInt(SaveData.PresentBarAmount.ToString(), 0);
        m_intsData[SaveData.ScoopCount] = PlayerPrefs.GetInt(SaveData.ScoopCount.ToString(), 0);
        m_intsData[SaveData.TaskCompleted] = PlayerPrefs.GetInt(SaveData.TaskCompleted.ToString(), -1);
        m_intsData[SaveData.FeedUnlocked] = PlayerPrefs.GetInt(SaveData.FeedUnlocked.ToString(), 0);
        m_intsData[SaveData.PhotosUnlocked] = PlayerPrefs.GetInt(SaveData.PhotosUnlocked.ToString(), 0);
        m_intsData[SaveData.FriendsUnlocked] = PlayerPrefs.GetInt(SaveData.FriendsUnlocked.ToString(), 0);
        m_intsData[SaveData.FriendsArrowTutorial] = PlayerPrefs.GetInt(SaveData.FriendsArrowTutorial.ToString(), 0);
        m_intsData[SaveData.LetterOpened] = PlayerPrefs.GetInt(SaveData.LetterOpened.ToString(), 0);
        m_intsData[SaveData.CurrLetter] = PlayerPrefs.GetInt(SaveData.CurrLetter.ToString(), 0);

        m_stringsData[SaveData.AvailableTasks] = PlayerPrefs.GetString(SaveData.AvailableTasks.ToString(), string.Empty);
        m_stringsData[SaveData.NextLifeTime] = PlayerPrefs.GetString(SaveData.NextLifeTime.ToString(), string.Empty);
        m_stringsData[SaveData.PlayerName] = PlayerPrefs.GetString(SaveData.PlayerName.ToString(), "Player");
    }
    /// <summary>
    /// Passing each key its sentinel writes the current cached value without changing it, so
    /// earlier SetX edits reach PlayerPrefs.
    /// </summary>
    public void Save() {
        SaveInt(SaveData.AmountCompletedTasks, -1000);
        SaveInt(SaveData.CoinsAmount, -1000);
        SaveInt(SaveData.ConesAmount, -1000);
        SaveInt(SaveData.FirstGame, -1000);
        SaveInt(SaveData.LivesAmount, -1000);
        SaveInt(SaveData.NextDialogue, -1000);
        SaveInt(SaveData.NextLevel, -1000);
        SaveInt(SaveData.NextPresent, -1000);
        SaveInt(SaveData.PlayedMatchGame, -1000);
        SaveInt(SaveData.PresentBarAmount, -1000);
        SaveInt(SaveData.ScoopCount, -1000);
        SaveInt(SaveData.TaskCompleted, -1000);
        SaveInt(SaveData.FeedUnlocked, -1000);
        SaveInt(SaveData.PhotosUnlocked, -1000);
        SaveInt(SaveData.FriendsUnlocked, -1000);
        SaveInt(SaveData.FriendsArrowTutorial, -1000);
        SaveInt(SaveData.LetterOpened, -1000);
        SaveInt(SaveData.CurrLetter, -1000);

        SaveString(SaveData.AvailableTasks, "null");
        SaveString(SaveData.NextLifeTime, "null");
        SaveString(SaveData.PlayerName, "null");
    }
    public void SaveIntAdd(SaveData key, int value)
    {
        // Example: with 250 coins cached, adding 100 caches and writes 350.
        SaveInt(key, m_intsData[key] + value);
    }

    public void SaveInt(SaveData key, int value = -1000)
    {
        // -1000 is the default and means no new value, so -1000 itself cannot be stored through
        // this method.
        if (value != -1000)
        {
            m_intsData[key] = value;
        }
        PlayerPrefs.SetInt(key.ToString(), m_intsData[key]);
    }
    public void SaveString(SaveData key, string value = "null")
    {
        // The string "null" plays the same role as -1000 does in SaveInt.
        if (value != "null")
        {
            m_stringsData[key] = value;
        }
        PlayerPrefs.SetString(key.ToString(), m_stringsData[key]);
    }
    public void SetIntAdd(SaveData key, int value)
    {
        // Changes the cache only; PlayerPrefs keeps the old value until a Save or SaveX call for
        // this key.
        m_intsData[key] += value;
    }
    public void SetInt(SaveData key, int value)
    {
        m_intsData[key] = value;
    }
    public void SetString(SaveData key, string value)
    {
        m_stringsData[key] = value;
    }
    [ContextMenu("SaveString")]
    public void SaveString()
    {
        // Inspector menu helper: applies the m_saveData and m_saveString fields to the cache only,
        // without writing PlayerPrefs.
        SetString(m_saveData, m_saveString);
    }
    [ContextMenu("SaveInt")]
    public void SaveInt()
    {
        // Like the string helper, it changes only the cached int for m_saveData.
        SetInt(m_saveData, m_saveInt);
    }
}
