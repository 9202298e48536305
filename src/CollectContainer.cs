using UnityEngine;

/// <summary>
/// Marks the side bar's goal panel of the collect modes (Cherry, Sherbet), hidden when the level is won.
/// </summary>
public class CollectContainer : MonoBehaviour
{
}
