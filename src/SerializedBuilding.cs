/*
 * Serializable save record of a single building's level.
 */
using System;

[Serializable]
public class SerializedBuilding
{
    public int Level;
}
