using UnityEngine;

/// <summary>
/// Holds the city prefabs that the city screen builds its cities from.
/// </summary>
public class Factory : MonoBehaviour
{
    public static Factory Instance;

    public City[] CitiesPrefabs;

    void Awake()
    {
        Instance = this;
    }
}
