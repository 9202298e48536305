/*
 * Holds Inspector-assigned text labels for moves and level; nothing here writes them.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameStatusView : MonoBehaviour
{
    [SerializeField]
    private Text _moves;
    [SerializeField]
    private Text _level;

    void Udate()
    {
    }
}
