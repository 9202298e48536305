// Stand-in for Facebook.Unity.Example.MenuBase (Facebook SDK example scenes): a menu drawn in OnGUI whose buttons the host presses and whose fields it types.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity.Example
{
    public abstract class MenuBase : MonoBehaviour
    {
        private static HashSet<string> s_pending = new HashSet<string>();
        private static HashSet<string> s_pressed = new HashSet<string>();
        private static readonly Dictionary<string, string> s_typed = new Dictionary<string, string>();

        static MenuBase()
        {
            // Presses made before a frame hold for that frame's OnGUI only.
            Engine.LateFrame += () =>
            {
                s_pressed = s_pending;
                s_pending = new HashSet<string>();
            };
            Engine.Resetting += () =>
            {
                s_pending.Clear();
                s_pressed.Clear();
                s_typed.Clear();
            };
        }

        public string Status { get; set; } = "Nothing pressed yet";

        public string LastResponse { get; private set; } = string.Empty;

        // Host: the player presses the button with this label during the next frame.
        public static void Press(string label)
        {
            s_pending.Add(label);
        }

        // Host: the player types text into the field with this label; the next OnGUI that draws it takes it.
        public static void Type(string label, string text)
        {
            s_typed[label.Trim()] = text;
        }

        protected abstract void GetGui();

        protected virtual void OnGUI()
        {
            GetGui();
        }

        protected bool Button(string label)
        {
            return s_pressed.Contains(label);
        }

        protected void LabelAndTextField(string label, ref string text)
        {
            if (s_typed.Remove(label.Trim(), out string typed))
            {
                text = typed;
            }
        }

        protected void HandleResult(IResult result)
        {
            Status = result == null ? "No answer" : !string.IsNullOrEmpty(result.Error) ? "Failed" : result.Cancelled ? "Cancelled" : "Done";
            LastResponse = result == null ? string.Empty : result.Error ?? result.RawResult;
            LogView.AddLog(Status + ": " + LastResponse);
        }
    }
}
