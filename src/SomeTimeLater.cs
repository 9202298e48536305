/*
 * Fades to black with a text card, then switches the given task's item to variation 1 and saves
 * that choice. GameManager's open-window counter is raised for the whole run and lowered at the
 * end.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SomeTimeLater : MonoBehaviour
{
    public Image m_background;
    public Text m_text;
    public RectTransform m_cutOut;
    public static SomeTimeLater instance;

    void Awake()
    {
        instance = this;

        // Multiplying by zero also zeroes alpha, so the background and the text both start fully
        // transparent.
        m_background.color = m_text.color = (Color.black * 0) ;
        m_cutOut.gameObject.SetActive(false);
    }

    public void Play(TaskConfig task)
    {
        StartCoroutine(PlayCoroutine(task));
    }

    IEnumerator PlayCoroutine(TaskConfig task)
    {
        GameManager.instance.m_windowsOpened++;
        yield return new WaitForSeconds(2);
        m_background.DOColor(Color.black, 1);
        yield return new WaitForSeconds(1);
        m_text.DOColor(Color.white, 1);
        // Trace: the text fades in from 3 s to 4 s and, delayed 2 s, fades out from 5 s to 6 s.
        // The 3 s wait below also ends at 6 s.
        m_text.DOColor(Color.black * 0, 1).SetDelay(2);
        yield return new WaitForSeconds(3);

        GameManager.instance.m_tasks[task.name].SwapVariation(1);
        // The key joins the enum member's name with the task asset's name, so each task stores its
        // own variant.
        PlayerPrefs.SetInt(SaveData.ChosenItemVariant.ToString() + task.name, 1);
        SaveManager.instance.Save();

        m_background.DOColor(Color.black * 0, 1);

        GameManager.instance.m_windowsOpened--;
    }
}
