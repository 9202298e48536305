using UnityEngine;

namespace Tutorial
{
    /// <summary>
    /// The city tutorial's overlay: while it is shown the city screen waits and does not switch city.
    /// </summary>
    public class TutorialContainer : MonoBehaviour
    {
        public static bool waiting;

        void OnEnable()
        {
            waiting = true;
        }

        void OnDisable()
        {
            waiting = false;
        }
    }
}
