/*
 * Shows the saved player name in a Text at Start, read from SaveManager's string data, so
 * SaveManager.instance must already be set by then.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetPlayerName : MonoBehaviour
{
    [SerializeField] private Text m_playerText;

    // Use this for initialization
    void Start()
    {
        m_playerText.text = SaveManager.instance.m_stringsData[SaveData.PlayerName];
    }
}
