using System;
using UnityEngine;

[Serializable]
public class BoostData
{
    public enum BoostType
    {
        Scoop,
        AddMoves,
        ChillOut,
        Rainbow,
        Rocket,
        Shuffle
    }

    public BoostType Type;
    public Sprite Icon;
    public string Description;
    public int amount;
    /// <summary>
    /// The level at which the boost is unlocked.
    /// </summary>
    public int LevelUnlocked;
}
