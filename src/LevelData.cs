using System;

/// <summary>
/// One level's goals as kept in Levels/Level_N: mode "Order" collects orderCounts[i] of the
/// 1-based orderTypes[i]; "Cherry" and "Sherbet" collect collectAmount.
/// </summary>
[Serializable]
public class LevelData
{
    public string mode;
    public int[] orderCounts;
    public int[] orderTypes;
    public int collectAmount;
}
