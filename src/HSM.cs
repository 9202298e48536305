using System;
using UnityEngine.Events;

/// <summary>
/// The board's state machine: its current state, and the event raised when pieces end falling.
/// </summary>
[Serializable]
public class HSM
{
    public enum State
    {
        Idle,
        Fall
    }

    public static UnityEvent FinishFallEvent = new UnityEvent();

    public State CurrentState;

    public State GetCurrentState()
    {
        return CurrentState;
    }
}
