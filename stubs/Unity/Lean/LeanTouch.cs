// Stand-in for Lean Touch (Lean namespace): pinch, drag and swipe events computed each frame from Input.touches.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean
{
    public class LeanFinger
    {
        internal Vector2 StartScreenPosition;
        internal Vector2 ScreenPosition;
        internal Vector2 LastScreenPosition;
        internal float Age;

        public Vector2 SwipeDelta => ScreenPosition - StartScreenPosition;
    }

    public static class LeanTouch
    {
        // A touch that ends within SwipeTime seconds of its start, SwipeThreshold pixels or more away, is a swipe.
        const float SwipeThreshold = 50f;
        const float SwipeTime = 0.5f;
        static readonly List<LeanFinger> s_fingers = new List<LeanFinger>();

        public static event Action<float> OnPinch;
        public static event Action<Vector2> OnDrag;
        public static event Action<LeanFinger> OnFingerSwipe;

        static LeanTouch()
        {
            // Fingers update every late frame without any component in the scene; Lean Touch
            // updates only while a LeanTouch component is active.
            Engine.LateFrame += Frame;
            Engine.Resetting += () =>
            {
                s_fingers.Clear();
                OnPinch = null;
                OnDrag = null;
                OnFingerSwipe = null;
            };
        }

        // Fingers follow the touches by index; a finger seen in the previous frame has a last position.
        static void Frame()
        {
            // Only Input.touches make fingers here; Lean Touch also treats the mouse as a finger,
            // which this stub does not.
            Touch[] touches = Input.touches;
            bool[] known = new bool[touches.Length];
            for (int i = 0; i < touches.Length; i++)
            {
                known[i] = i < s_fingers.Count && touches[i].phase != TouchPhase.Began;
                if (!known[i])
                {
                    LeanFinger finger = new LeanFinger { StartScreenPosition = touches[i].position, ScreenPosition = touches[i].position };
                    if (i < s_fingers.Count)
                    {
                        s_fingers[i] = finger;
                    }
                    else
                    {
                        s_fingers.Add(finger);
                    }
                }
                s_fingers[i].LastScreenPosition = s_fingers[i].ScreenPosition;
                s_fingers[i].ScreenPosition = touches[i].position;
                s_fingers[i].Age += Engine.FrameStep;
            }
            s_fingers.RemoveRange(touches.Length, s_fingers.Count - touches.Length);
            if (touches.Length == 2 && known[0] && known[1])
            {
                float last = (s_fingers[0].LastScreenPosition - s_fingers[1].LastScreenPosition).magnitude;
                float now = (s_fingers[0].ScreenPosition - s_fingers[1].ScreenPosition).magnitude;
                if (last > 0f && now != last)
                {
                    OnPinch?.Invoke(now / last);
                }
            }
            if (touches.Length == 1 && known[0] && (s_fingers[0].ScreenPosition - s_fingers[0].LastScreenPosition).magnitude > 0f)
            {
                OnDrag?.Invoke(s_fingers[0].ScreenPosition - s_fingers[0].LastScreenPosition);
            }
            for (int i = touches.Length - 1; i >= 0; i--)
            {
                if (touches[i].phase == TouchPhase.Ended || touches[i].phase == TouchPhase.Canceled)
                {
                    LeanFinger finger = s_fingers[i];
                    s_fingers.RemoveAt(i);
                    if (finger.Age <= SwipeTime && finger.SwipeDelta.magnitude >= SwipeThreshold)
                    {
                        OnFingerSwipe?.Invoke(finger);
                    }
                }
            }
        }
    }
}
