using System.Collections;
using Game.Data;
using UnityEngine;

/// <summary>
/// The start screen's connection check: pings the game server until it answers, showing the
/// no-connection window meanwhile, then marks the check done.
/// </summary>
public class NoConnectionDialogue : MonoBehaviour
{
    public static bool _done;

    public GameObject m_window;

    IEnumerator Start()
    {
        _done = false;
        // Cleared so that only an answered ping sets it again.
        GameStatus.IsServerAvailable = false;
        while (true)
        {
            yield return GameStatus.Instance().PingRequest();
            m_window.SetActive(!GameStatus.IsServerAvailable);
            if (GameStatus.IsServerAvailable)
            {
                break;
            }
            yield return new WaitForSeconds(2f);
        }
        _done = true;
    }
}
