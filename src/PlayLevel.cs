/*
 * Shows the pre-level window for the level stored as the next one. Opening it loads that level's
 * JSON from Resources and turns its mode into objective rows of text and icons. It also sets the
 * level title. Play either opens the no-lives window or loads the match scene.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;

public class PlayLevel : Window
{
    /// <summary>
    /// Set in Awake, so a later Awake on another copy replaces it.
    /// </summary>
    public static PlayLevel instance;

    [SerializeField]
    private UnityEngine.UI.Text m_levelNumber;
    [SerializeField]
    private UnityEngine.UI.Image[]m_objectivesIcons;
    [SerializeField]
    private UnityEngine.UI.Text[]m_objectivesText;


    private TextAsset m_levelText;

    private LevelData m_levelData = new LevelData();

    protected override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override void OpenWindow(float delay = 0, Action onClose = null)
    {
        base.OpenWindow(delay, onClose);
        // The path comes from the saved next-level number; for 5 it is "Levels/Level_5".
        m_levelText= Resources.Load<TextAsset>("Levels/Level_" + SaveManager.instance.m_intsData[SaveData.NextLevel]);
        m_levelData = JsonUtility.FromJson<LevelData>(m_levelText.text);
        // Only these three mode strings change the rows; any other mode leaves them as the last
        // opening set them.
        if(m_levelData.mode == "Order")
        {
            for(int i = 0;i<m_objectivesText.Length;i++)
            {
                // Rows beyond the number of orders are hidden; with three rows and two orders,
                // rows 0 and 1 are shown and row 2 is hidden.
                if (m_levelData.orderCounts.Length>i)
                {
                    m_objectivesText[i].gameObject.SetActive(true);
                    m_objectivesIcons[i].gameObject.SetActive(true);
                    // Order types start at 1, so one is taken off to index m_icecreams. A count
                    // above 1 adds an "s", as in "Collect 3 " plus the name plus "s".
                    m_objectivesText[i].text = "Collect " + m_levelData.orderCounts[i] + " " + GameManager.instance.m_icecreams[m_levelData.orderTypes[i]-1].m_name;
                    if (m_levelData.orderCounts[i] > 1)
                        m_objectivesText[i].text += "s";
                    m_objectivesIcons[i].sprite = GameManager.instance.m_icecreams[m_levelData.orderTypes[i] - 1].m_icon;
                }
                else
                {
                    m_objectivesText[i].gameObject.SetActive(false);
                    m_objectivesIcons[i].gameObject.SetActive(false);
                }
            }
        }
        else if(m_levelData.mode=="Cherry")
        {
            // This mode fills only the first row from entry 6 and hides the second row; rows past
            // index 1 are left untouched.
            m_objectivesText[0].gameObject.SetActive(true);
            m_objectivesIcons[0].gameObject.SetActive(true);
            m_objectivesText[0].text = "Collect " + m_levelData.collectAmount + " " + GameManager.instance.m_icecreams[6].m_name;
            m_objectivesIcons[0].sprite = GameManager.instance.m_icecreams[6].m_icon;
            m_objectivesText[1].gameObject.SetActive(false);
            m_objectivesIcons[1].gameObject.SetActive(false);
        }
        else if(m_levelData.mode=="Sherbet")
        {
            m_objectivesText[0].gameObject.SetActive(true);
            m_objectivesIcons[0].gameObject.SetActive(true);
            m_objectivesText[0].text = "Collect " + m_levelData.collectAmount + " " + GameManager.instance.m_icecreams[7].m_name;
            m_objectivesIcons[0].sprite = GameManager.instance.m_icecreams[7].m_icon;
            m_objectivesText[1].gameObject.SetActive(false);
            m_objectivesIcons[1].gameObject.SetActive(false);
        }


        m_levelNumber.text = "Level " + SaveManager.instance.m_intsData[SaveData.NextLevel];
    }

    public void Close()
    {
        base.Close();
        HUDManager.instance.ShowHUD(true, false);
    }

    public void Play()
    {
        // Play is refused only when lives are exactly zero; any other value loads the scene.
        if(SaveManager.instance.m_intsData[SaveData.LivesAmount]==0)
        {
            NoMoreLivesWindow.instance.OpenWindow();
        }
        else
        {
            GameSceneManager.Instance.LoadScene(GameManager.instance.m_matchGameScene);
        }
    }

}
