/*
 * Serializable save record of a city: whether it is locked, and its buildings.
 */
using System;

[Serializable]
public class SerializedCity
{
    public bool Locked;
    [UnityEngine.SerializeField]
    public SerializedBuilding[] Buildings;
}
