/*
 * Asset type that holds an ordered list of animation steps, each with a type and a vector, number
 * or name argument, plus a dialogue and a task.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AnimationOrder
{
    /// <summary>
    /// The hidden lowercase name is a separate field from the editable Name.
    /// </summary>
    [HideInInspector]
    public string name;
    public OrderType Type;
    public Vector2 Vector;
    public float Value;
    public string Name;
}

[CreateAssetMenu(fileName = "AnimationSequence", menuName = "Create/AnimationSequence", order = 0)]
public class AnimationSequence : ScriptableObject
{
    public List<AnimationOrder> Orders;
    public Dialogue Dialogue;
    public TaskConfig Task;
}
