/*
 * Holds the city scene state in static fields that every caller shares: citizens, money, building
 * points, city availability and per-building info.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CitySceneManager
{
    public static SkeletonGraphic[] Citizens;
    public static int Money;
    public static int BuildingPoints;
    public static KeyValuePair<string, bool> AvailableCities;
    public static int[][] BuildingsInfo;

    public static void LoadField(string name, SkeletonGraphic[] citizens)
    {
        // Only the citizens array is stored, and the name argument is not kept.
        Citizens = citizens;
    }

    public static void SaveGame()
    {
    }

    public static void LoadGame()
    {
    }
}
