/*
 * Window shown when cones run short. Its play action closes this window and the task window, hides
 * the HUD, then opens the level popup.
 */
using UnityEngine;
using UnityEngine.UI;


    public class NotEnoughCones : Window
    {
        public static NotEnoughCones instance;
        protected override void Awake()
        {
            instance = this;

            base.Awake();
        }

        public override void OpenWindow(float delay = 0, System.Action onClose = null)
        {
            base.OpenWindow(delay, onClose);
        }

        public override void Close()
        {
            base.Close();
        }

        public void PlayNow()
        {
            Close();

            TaskWindow.instance.Close();
            HUDManager.instance.HideHUD();
            // Only PlayLevel is given a 0.5 delay argument; the other windows close without one.
            PlayLevel.instance.OpenWindow(0.5f);
        }
    }
