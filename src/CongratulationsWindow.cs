/*
 * Congratulations window: opening it shows the HUD, plays the applause clip and calls Play on each
 * fireworks entry; continuing closes it, opens the task window and, while the saved next level is
 * below 10, sets tutorial 7.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class CongratulationsWindow : Window
{
    [HideInInspector] public List<Fireworks> m_fireworks;
    public static CongratulationsWindow instance;
    [SerializeField] private AudioClip m_applause;

    protected override void Awake()
    {
        // The instance is assigned before base.Awake runs, whereas AskForLivesWindow assigns its
        // instance after.
        instance = this;
        base.Awake();
    }

    [ContextMenu("Open")]
    public void Tes()
    {
        OpenWindow();
    }

    public override void OpenWindow(float delay = 0, System.Action onClose = null)
    {
        base.OpenWindow(delay, onClose);
        HUDManager.instance.ShowHUD(true, false);
        SoundManager.instance.PlaySound(m_applause, false);

        for (int i = 0; i < m_fireworks.Count; i++)
        {
            m_fireworks[i].Play();
        }
    }

    public void Continue()
    {
        Close();
        TaskWindow.instance.OpenWindow();
        if (SaveManager.instance.m_intsData[SaveData.NextLevel] < 10)
            TutorialManager.instance.SetTutorial(7);
    }
}
