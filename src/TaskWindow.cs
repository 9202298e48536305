/*
 * Task window with a To-Do tab and a news-feed tab, the latter split into feed, photos and friends
 * panels. Opening resets both tab groups and sizes the present bar from the saved percentage.
 * After the open animation it fills the task list from the saved comma-separated task ids. A task
 * matching the saved completed id is shown as done, removed from the saved list, and moves the bar
 * toward the next present. Closing sets the HUD state chosen by the caller and hides the items
 * after the shrink.
 */
#region

using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

#endregion

public class TaskWindow : Window
{
    [SerializeField] private RectTransform m_taskBarTransform;
    private Vector2 m_taskBarDefaultSizeDelta;
    [SerializeField] private Text m_taskBarText;
    [SerializeField] private RectTransform m_taskList;


    [SerializeField] private ButtonSelected[] m_mainWindowButtons;
    [SerializeField] private GameObject m_toDoWindow;
    [SerializeField] private GameObject m_newsFeedWindow;

    [SerializeField] private ButtonSelected[] m_newsFeedButtons;
    [SerializeField] private GameObject m_feedWindow;
    [SerializeField] private GameObject m_photosWindow;
    [SerializeField] private GameObject m_friendsWindow;
    public static TaskWindow instance = null;

    protected override void Awake()
    {
        instance = this;

        base.Awake();

        DeleteTasks();

        // The full size is captured before the bar is collapsed to zero width, so later widths are
        // fractions of it.
        m_taskBarDefaultSizeDelta = m_taskBarTransform.sizeDelta;
        m_taskBarTransform.sizeDelta = Vector2.up * m_taskBarTransform.sizeDelta.y;
    }

    public void OpenWindow()
    {
        OpenWindow(0f, null);
    }

    public override void OpenWindow(float delay = 0f, System.Action onClose = null)
    {
        // Only delay is passed on, so the base stores no close callback whatever onClose was
        // given.
        base.OpenWindow(delay);

        // The second main tab is disabled while the saved NextPresent index is 0.
        if (SaveManager.instance.m_intsData[SaveData.NextPresent] == 0)
        {
            m_mainWindowButtons[1].m_button.interactable = false;
        }
        else
        {
            m_mainWindowButtons[1].m_button.interactable = true;
        }

        // The panels are also set directly, because MainButtonsClick returns early when that
        // button is already activated.
        MainButtonsClick(m_mainWindowButtons[0]);
        m_toDoWindow.SetActive(true);
        m_newsFeedWindow.SetActive(false);

        NewsFeedButtonsClick(m_newsFeedButtons[0]);
        m_feedWindow.SetActive(true);
        m_photosWindow.SetActive(false);
        m_friendsWindow.SetActive(false);

        CloseFriendsProfile();

        GameManager.instance.m_windowsOpened++;
        SoundManager.instance.PlaySound(m_audioIN, false);
        HUDManager.instance.HideBottomHUD();

        if (TutorialManager.instance.m_isTutorial && !TutorialManager.instance.m_newsFeedCollider.activeSelf)
        {
            TutorialManager.instance.SetTutorial((int) TutorialWindow.Task);
        }

        // Width is the default width scaled by the saved percentage, with the height unchanged;
        // for example, 40 gives 0.4 of the default width.
        m_taskBarTransform.sizeDelta = Vector2.up * m_taskBarDefaultSizeDelta.y +
                                       Vector2.right * m_taskBarDefaultSizeDelta.x *
                                       SaveManager.instance.m_intsData[SaveData.PresentBarAmount] * .01f;
        m_taskBarText.text = SaveManager.instance.m_intsData[SaveData.PresentBarAmount] + "%";
    }

    public override void OpenWindowCallback()
    {
        // Tasks are filled only once the base window's fade-in tween completes.
        CreateTasks();
    }

    public override void Close()
    {
        CloseTaskWindow();
    }

    public void CloseTaskWindow(AfterCompletingTask action = AfterCompletingTask.Default)
    {
        // base.Close is called explicitly, because calling Close would route back here through the
        // override.
        base.Close();
        HUDManager.instance.ShowLetter(false);

        GameManager.instance.m_windowsOpened--;
        SoundManager.instance.PlaySound(m_audiOut, false);

        // The action picks what follows the window: the bottom HUD, placing a decoration, or a
        // fully hidden HUD for an animation or dialogue.
        switch (action)
        {
            case AfterCompletingTask.Default:
                HUDManager.instance.ShowBottomHUD();
                break;
            case AfterCompletingTask.PlaceDecoration:
                DecorationManager.instance.ShowDecoration();
                break;
            case AfterCompletingTask.PlayAnimation:
            case AfterCompletingTask.PlayDialogue:
                HUDManager.instance.HideHUD();
                break;
        }
    }

    public override void CloseCallback()
    {
        base.CloseCallback();
        // Items are hidden only after the close animation, so they stay visible while the window
        // shrinks.
        DeleteTasks();
    }

    public void CreateTasks()
    {
        StartCoroutine(CreateTasksCoroutine());
    }

    private IEnumerator CreateTasksCoroutine()
    {
        // Nothing is built when the saved task list is empty.
        if (SaveManager.instance.m_stringsData[SaveData.AvailableTasks] != string.Empty)
        {
            string[] tasks = SaveManager.instance.m_stringsData[SaveData.AvailableTasks].Split(',');
            int taskCompleted = SaveManager.instance.m_intsData[SaveData.TaskCompleted];

            // uiPosition is the next free slot. It advances only for tasks that remain, so the
            // next task reuses a completed task's slot after the pause.
            int uiPosition = 0;
            for (int i = 0; i < tasks.Length; i++)
            {
                bool hasCompletedTask = false;
                // Ids are compared as text. Saving -1 below means the completion is handled only
                // once.
                if (tasks[i] == taskCompleted.ToString())
                {
                    hasCompletedTask = true;
                }

                // The config loads from Resources at Tasks/Task plus the id. List children are
                // reused by position rather than created.
                m_taskList.GetChild(uiPosition).GetComponent<TaskItem>().SetTask(
                    Resources.Load("Tasks/Task " + tasks[i]) as TaskConfig, uiPosition, hasCompletedTask);

                if (hasCompletedTask)
                {
                    AnimatePresentBar();
                    SaveManager.instance.SaveInt(SaveData.TaskCompleted, -1);

                    string value = string.Empty;
                    // Rebuilds the saved list without the completed id and trims the trailing
                    // comma. For example, 3,5,8 with 5 completed saves 3,8, and an empty result
                    // saves an empty string.
                    for (int j = 0; j < tasks.Length; j++)
                    {
                        if (tasks[j] != tasks[i])
                        {
                            value += tasks[j] + ",";
                        }
                    }

                    if (value.Length > 0)
                    {
                        SaveManager.instance.SaveString(SaveData.AvailableTasks,
                            value.Substring(0, value.Length - 1));
                    }
                    else
                    {
                        SaveManager.instance.SaveString(SaveData.AvailableTasks, string.Empty);
                    }

                    yield return new WaitForSeconds(1.5f);
                }
                else
                {
                    uiPosition++;
                }

                yield return new WaitForSeconds(0.15f);
            }
        }
    }

    private void AnimatePresentBar()
    {
        // Share of the current present unlocked. For example, 3 completed of 4 needed gives 0.75:
        // the bar tweens to 75 percent width over 2 seconds and 75 is saved.
        float finalValue = (float) SaveManager.instance.m_intsData[SaveData.AmountCompletedTasks] /
                           GameManager.instance.m_presents[SaveManager.instance.m_intsData[SaveData.NextPresent]].m_tasksToUnlock;
        m_taskBarTransform.DOSizeDelta(Vector2.up * m_taskBarDefaultSizeDelta.y +
                                       Vector2.right * m_taskBarDefaultSizeDelta.x * finalValue, 2, false);
        SaveManager.instance.SaveInt(SaveData.PresentBarAmount, (int) (finalValue * 100));

        StartCoroutine(PercentageIncrementAnim(finalValue));
    }

    private IEnumerator PercentageIncrementAnim(float percentage)
    {
        // Counting starts one task lower, so the label runs from the previous percentage up to the
        // new one; with 3 of 4 that is 50 to 75.
        float value = (float) Mathf.Max(0,
                          SaveManager.instance.m_intsData[SaveData.AmountCompletedTasks] - 1) /
                      GameManager.instance.m_presents[SaveManager.instance.m_intsData[SaveData.NextPresent]]
                          .m_tasksToUnlock * 100;

        DOTween.To(() => value, x => value = x, percentage * 100, 2);

        // The label updates every frame until the tween writes exactly the target value. CeilToInt
        // shows any partial step as the next whole percent.
        while (value != percentage * 100)
        {
            m_taskBarText.text = Mathf.CeilToInt(value) + "%";
            yield return null;
        }

        yield return null;
    }

    private void DeleteTasks()
    {
        // Items are only deactivated, staying available for reuse by child index.
        foreach (Transform child in m_taskList)
        {
            child.gameObject.SetActive(false);
        }
    }

    public void GetRewardButton()
    {
        // The reward opens only when completed tasks exactly equal the number needed for the next
        // present.
        if (SaveManager.instance.m_intsData[SaveData.AmountCompletedTasks] !=
            GameManager.instance.m_presents[SaveManager.instance.m_intsData[SaveData.NextPresent]].m_tasksToUnlock)
        {
            return;
        }

        if (TutorialManager.instance.m_isTutorial)
        {
            TutorialManager.instance.SetTutorial((int) TutorialWindow.GetReward);
        }


        GetRewardWindow.instance.OpenWindow();
    }

    #region Button Events

    public void MainButtonsClick(ButtonSelected bs)
    {
        if (bs.m_activated)
        {
            return;
        }

        for (int i = 0; i < m_mainWindowButtons.Length; i++)
        {
            if (m_mainWindowButtons[i] == bs)
            {
                m_mainWindowButtons[i].SetButton(true);
            }
            else
            {
                m_mainWindowButtons[i].SetButton(false);
            }
        }

        switch (bs.m_buttonVariant)
        {
            case ButtonSelectedVariant.Todo:
                m_toDoWindow.SetActive(true);
                m_newsFeedWindow.SetActive(false);
                break;
            case ButtonSelectedVariant.Newsfeed:
                if (TutorialManager.instance.m_isTutorial)
                {
                    TutorialManager.instance.SetTutorial((int) TutorialWindow.FriendsfeedTab);
                }

                m_toDoWindow.SetActive(false);
                m_newsFeedWindow.SetActive(true);
                break;
        }
    }

    public void NewsFeedButtonsClick(ButtonSelected bs)
    {
        if (bs.m_activated)
        {
            return;
        }

        for (int i = 0; i < m_newsFeedButtons.Length; i++)
        {
            if (m_newsFeedButtons[i] == bs)
            {
                m_newsFeedButtons[i].SetButton(true);
            }
            else
            {
                m_newsFeedButtons[i].SetButton(false);
            }
        }

        switch (bs.m_buttonVariant)
        {
            case ButtonSelectedVariant.Feed:
                m_feedWindow.SetActive(true);
                m_photosWindow.SetActive(false);
                m_friendsWindow.SetActive(false);
                break;
            case ButtonSelectedVariant.Photos:
                m_feedWindow.SetActive(false);
                m_photosWindow.SetActive(true);
                m_friendsWindow.SetActive(false);
                break;
            case ButtonSelectedVariant.Friends:
                m_feedWindow.SetActive(false);
                m_photosWindow.SetActive(false);
                m_friendsWindow.SetActive(true);
                // This tutorial depends only on the saved FriendsArrowTutorial flag being 0, not
                // on m_isTutorial.
                if (SaveManager.instance.m_intsData[SaveData.FriendsArrowTutorial] == 0)
                {
                    TutorialManager.instance.SetTutorial((int) TutorialWindow.FriendsTab);
                }

                break;
        }
    }

    [SerializeField] private GameObject m_friendsProfileParent;
    private GameObject m_activeFriendsProfile;

    public void OpenFriendsProfile(RectTransform profileToOpen)
    {
        m_friendsProfileParent.SetActive(true);
        // Only one profile is shown at a time. The previous one is hidden before the new one is
        // tracked.
        if (m_activeFriendsProfile != null)
        {
            m_activeFriendsProfile.SetActive(false);
        }

        m_activeFriendsProfile = profileToOpen.gameObject;
        profileToOpen.gameObject.SetActive(true);
        profileToOpen.anchoredPosition = Vector2.zero;
    }

    public void CloseFriendsProfile()
    {
        // Only the parent is hidden. The tracked profile stays active until another profile
        // replaces it.
        m_friendsProfileParent.SetActive(false);
    }


    #endregion
}
