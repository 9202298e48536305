using System;
using UnityEngine;

/// <summary>
/// A named clip that AudioManager plays.
/// </summary>
[Serializable]
public class Sound
{
    public string name;
    public AudioClip clip;
}
