/*
 * Holds game-wide settings (ice-cream and present configs, decoration tasks by name), counts open
 * windows, and on Start decides from saved progress what the main scene shows first. The choices
 * are the lives window, the intro video, a scripted dialogue, a tutorial step, or the plain HUD,
 * sometimes followed by the task window. Update handles a long press: while SetPressingItenm(true)
 * is in effect, time adds up, and after m_timetoShowDecorationChange seconds the game enters
 * decoration edit mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;
using Random = UnityEngine.Random;

[Serializable]
public class IceCreamsConfig
{
    public string m_name;
    public Sprite m_icon;
}

public class GameManager : MonoBehaviour
{
    public string m_matchGameScene = "dummy";
    public IceCreamsConfig[] m_icecreams;
    public PresentConfig[] m_presents;
    /// <summary>
    /// Keyed by task name; AddTask uses Dictionary.Add, so a second task with the same name throws
    /// ArgumentException.
    /// </summary>
    public Dictionary<string, DecorationTaskManager> m_tasks = new Dictionary<string, DecorationTaskManager>();
    private bool m_isPressingItem;
    public float m_timetoShowDecorationChange = 2;
    private float m_currTimeToShowDecorationChange;

    [HideInInspector]
    public bool m_inEditMode;
    public static GameManager instance;
    /// <summary>
    /// Windows such as EnterNameManager add one when shown and subtract one when hidden.
    /// </summary>
    public int m_windowsOpened;

    void Awake()
    {
        instance = this;
        m_windowsOpened = 0;
    }

    IEnumerator Start()
    {
        AnalyticsManager.AppOpen();
        // Nothing below runs until the main menu has been left.
        while (GameSceneManager.Instance.m_isMainMenu)
        {
            yield return null;
        }

        // A pending lives-window flag comes first; it is reset to 0 after opening so the window
        // does not open again.
        if (SaveManager.instance.m_intsData[SaveData.OpenLivesWindow] > 0)
        {
            VideoManager.instance.DestroyVideo();
            HUDManager.instance.ShowHUD(true, true);
            CameraTouchManager.instance.IsEnabled = true;

            while (GameSceneManager.Instance.Loading)
            {
                yield return null;
            }

            NoMoreLivesWindow.instance.OpenWindow();
            SaveManager.instance.m_intsData[SaveData.OpenLivesWindow] = 0;
        }
        else if (!PlayerPrefs.HasKey(SaveData.FirstGame.ToString()))
        {
            // No FirstGame key means a first session; the intro video plays unless a
            // PlayedMatchGame key exists, in which case the HUD shows at once and that flag is
            // reset.
            if (!PlayerPrefs.HasKey(SaveData.PlayedMatchGame.ToString()))
            {
                VideoManager.instance.StartVideo();
            }
            else
            {
                CameraTouchManager.instance.IsEnabled = true;
                VideoManager.instance.m_cutOut.gameObject.SetActive(false);
                HUDManager.instance.ShowHUD(true, true);
                SaveManager.instance.SaveInt(SaveData.PlayedMatchGame, 0);
            }
        }
        else
        {
            CameraTouchManager.instance.IsEnabled = true;
            SoundManager.instance.PlayGameBack();
            VideoManager.instance.DestroyVideo();

            while (GameSceneManager.Instance.Loading)
            {
                yield return null;
            }

            // Scripted case: with 0 or 4 tasks completed, no pending dialogue (-1) and next level
            // 6, the counter is reset and "Dialogues/Dialogue 6" is loaded.
            if ((SaveManager.instance.m_intsData[SaveData.AmountCompletedTasks] == 4 || SaveManager.instance.m_intsData[SaveData.AmountCompletedTasks] == 0) && SaveManager.instance.m_intsData[SaveData.NextDialogue] == -1 && SaveManager.instance.m_intsData[SaveData.NextLevel] == 6)
            {
                SaveManager.instance.SetInt(SaveData.AmountCompletedTasks, 0);
                DialogueManager.instance.SetDialogue(Resources.Load("Dialogues/Dialogue " + 6) as Dialogue);
            }
            else if (SaveManager.instance.m_intsData[SaveData.NextLevel] == 5)
            {
                TutorialManager.instance.SetTutorial(5);
                HUDManager.instance.ShowHUD(true, true);
            }
            else if (SaveManager.instance.m_intsData[SaveData.NextDialogue] >= 0)
            {
                DialogueManager.instance.SetDialogue(Resources.Load("Dialogues/Dialogue " + SaveManager.instance.m_intsData[SaveData.NextDialogue]) as Dialogue);
            }
            else
            {
                HUDManager.instance.ShowHUD(true, true);
                // After a match (PlayedMatchGame > 0) with next level 3 to 6, the task window
                // opens one frame later and the flag is cleared.
                if (SaveManager.instance.m_intsData[SaveData.PlayedMatchGame] > 0 && SaveManager.instance.m_intsData[SaveData.NextLevel] > 2 && SaveManager.instance.m_intsData[SaveData.NextLevel] < 7)
                {
                    yield return null;
                    TaskWindow.instance.OpenWindow();
                    SaveManager.instance.SaveInt(SaveData.PlayedMatchGame, 0);
                }
            }
        }
        yield return null;
    }

    void Update()
    {
        if (m_isPressingItem)
        {
            m_currTimeToShowDecorationChange += Time.deltaTime;

            // With the default of 2, holding for just over 2 s enters edit mode; clearing
            // m_isPressingItem makes it fire only once per press.
            if (m_currTimeToShowDecorationChange > m_timetoShowDecorationChange)
            {
                DecorationManager.instance.ShowDecoration();
                HUDManager.instance.HideBottomHUD();
                m_isPressingItem = false;
                TutorialManager.instance.SetTutorial(6);
                m_inEditMode = true;
            }
        }
    }

    public void AddTask(DecorationTaskManager task)
    {
        m_tasks.Add(task.m_task.name, task);
    }

    public void SetPressingItenm(bool isPressing)
    {
        // The timer resets on both press and release, so every new press counts from zero.
        m_currTimeToShowDecorationChange = 0;
        m_isPressingItem = isPressing;
    }
}
