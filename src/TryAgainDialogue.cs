using System.Collections;
using UnityEngine;

/// <summary>
/// The offer to try a lost level again.
/// </summary>
public class TryAgainDialogue : MonoBehaviour
{
    public IEnumerator Close()
    {
        gameObject.SetActive(false);
        yield break;
    }
}
