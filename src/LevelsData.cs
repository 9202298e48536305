/*
 * Serializable holder that keeps the LevelData of every level in one array.
 */
using System;

[Serializable]
public class LevelsData
{
    public LevelData[] Levels;
}
