/*
 * Component with empty Start and Update hooks and no fields or behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotEnougMoneyDialogue : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
