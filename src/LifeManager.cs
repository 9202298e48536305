/*
 * Keeps a count of up to five lives and regains one every 30 minutes, mirroring the count and the
 * next regain time through SaveManager and showing them on the HUD and the no-lives window.
 * RemoveLife starts the countdown when it takes the first life from a full stock. StartCounter
 * polls the stored time and calls AddLife once it passes, and AddLife restarts StartCounter while
 * still below five. The regain time is stored as text and parsed back with Convert.ToDateTime.
 */
using System.Collections;
using UnityEngine;

public class LifeManager : MonoBehaviour
{
    private System.TimeSpan m_timeLeft;
    private int m_lives;
    private string m_timerText;
    public static LifeManager instance;
    private float m_timeBetweenPlays = 30f;
    private int m_lifeAmount = 5;
    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // First run: with no saved count the stock starts full and no timer is needed.
        if (!PlayerPrefs.HasKey(SaveData.LivesAmount.ToString()))
        {
            m_lives = m_lifeAmount;
            SaveManager.instance.SaveInt(SaveData.LivesAmount, m_lifeAmount);
        }
        else
        {
            // Reads the cache SaveManager filled from PlayerPrefs; a count below max resumes the
            // countdown from the stored time, which may already be past, so a life is added on the
            // first check.
            m_lives = SaveManager.instance.m_intsData[SaveData.LivesAmount];
            if (m_lives < m_lifeAmount)
            {
                StartCoroutine(StartCounter());
            }
            if (HUDManager.instance)
            {
                HUDManager.instance.UpdateLife(m_lives.ToString());
            }
        }


    }

    public void RefillLives()
    {
        if (m_lives >= m_lifeAmount)
        {
            return;
        }
        m_lives = m_lifeAmount;
        SaveManager.instance.SaveInt(SaveData.LivesAmount, m_lives);
        // Ends any running StartCounter so it cannot add a life above the refilled max.
        StopAllCoroutines();
        if (HUDManager.instance)
        {
            HUDManager.instance.UpdateLifeTimer("Full");
            HUDManager.instance.UpdateLife(m_lives.ToString());
        }
    }
    public bool CanRefillLives()
    {
        if (m_lives >= m_lifeAmount)
        {
            return false;
        }
        return true;
    }
    public void AddLife()
    {
        m_lives++;

        if (HUDManager.instance)
        {
            HUDManager.instance.UpdateLife(m_lives.ToString());
        }
        SaveManager.instance.SaveInt(SaveData.LivesAmount, m_lives);

        if (m_lives < m_lifeAmount)
        {
            // The next time is chained from the previous one, not from now: a stored time T
            // becomes T plus 30 minutes, so time spent away counts toward several lives in a row.
            SaveManager.instance.SaveString(SaveData.NextLifeTime, System.Convert.ToDateTime(SaveManager.instance.m_stringsData[SaveData.NextLifeTime]).AddMinutes(m_timeBetweenPlays).ToString());
            StartCoroutine(StartCounter());
        }
        else
        {
            if (HUDManager.instance)
            {
                HUDManager.instance.UpdateLifeTimer("Full");
            }

        }

    }

    [ContextMenu("RemoveLife")]
    public void RemoveLife()
    {
        // Only a full stock starts a new countdown; below max one is already running.
        if (m_lives == m_lifeAmount)
        {
            SaveManager.instance.SaveString(SaveData.NextLifeTime, System.DateTime.Now.AddMinutes(m_timeBetweenPlays).ToString());
            StartCoroutine(StartCounter());
        }
        m_lives--;
        if (HUDManager.instance)
        {
            HUDManager.instance.UpdateLife(m_lives.ToString());
        }
        SaveManager.instance.SaveInt(SaveData.LivesAmount, m_lives);

    }
    private IEnumerator StartCounter()
    {

        var nextLifeTime = System.Convert.ToDateTime(SaveManager.instance.m_stringsData[SaveData.NextLifeTime]);

        while (System.DateTime.Now < nextLifeTime)
        {
            // Subtracting -1 s from now adds a second to the shown remainder: with 0.4 s left the
            // display reads 00:01 rather than 00:00.
            m_timeLeft = nextLifeTime - System.DateTime.Now.Add(System.TimeSpan.FromSeconds(-1));
            m_timerText = ConvertToDoubleLetter(m_timeLeft);
            if (HUDManager.instance)
            {
                HUDManager.instance.UpdateLifeTimer(m_timerText);
            }
            if (NoMoreLivesWindow.instance)
            {
                NoMoreLivesWindow.instance.UpdateLifeText(m_timerText);
            }
            yield return new WaitForSeconds(0.75f);
        }
        AddLife();
    }
    /// <summary>
    /// Pads minutes and seconds to two digits, so 5 min 7 s gives 05:07; hours are left out.
    /// </summary>
    private string ConvertToDoubleLetter(System.TimeSpan timespan)
    {
        m_timerText = string.Empty;
        if (timespan.Minutes >= 10)
        {
            m_timerText += timespan.Minutes;
        }
        else
        {
            m_timerText += "0" + timespan.Minutes;
        }
        m_timerText += ":";
        if (timespan.Seconds >= 10)
        {
            m_timerText += timespan.Seconds;
        }
        else
        {
            m_timerText += "0" + timespan.Seconds;
        }
        return m_timerText;
    }



}
