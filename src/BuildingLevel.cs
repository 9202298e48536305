/*
 * Serializable data for one building level: the sprite shown and its cost.
 */
using UnityEngine;


[System.Serializable]
public class BuildingLevel {
    public Sprite Sprite;
    public int Cost;
}
