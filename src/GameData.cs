/// <summary>
/// Serializable save record of gold, city points and per-city progress rows.
/// </summary>
[System.Serializable]
public class GameData
{
    public int GoldCount;
    public int CityPoint;
    public int[][] CityProgress;
}
