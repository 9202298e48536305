// Stand-in for UnityEngine.Events, UnityEngine.UI and UnityEngine.EventSystems (Unity engine): events, graphics, buttons, toggles, input fields, raycasts.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // Listeners are added at run time only, so a copied event starts empty.
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal readonly List<Delegate> m_calls = new List<Delegate>();

        public void RemoveAllListeners() => m_calls.Clear();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => m_calls.Add(call);
        public void RemoveListener(UnityAction call) => m_calls.Remove(call);

        public void Invoke()
        {
            foreach (UnityAction call in m_calls.ToList())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => m_calls.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in m_calls.ToList())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        private Color m_color = Color.white;

        public virtual Color color { get => m_color; set => m_color = value; }
        public RectTransform rectTransform => (RectTransform)transform;

        // Only an Image has a native size: its sprite's.
        public virtual void SetNativeSize() => rectTransform.sizeDelta = this is Image i && i.sprite != null ? i.sprite.rect.size : rectTransform.sizeDelta;
    }

    public class Image : Graphic
    {
        private float m_fillAmount = 1;

        public Sprite sprite { get; set; }
        public float fillAmount { get => m_fillAmount; set => m_fillAmount = Mathf.Clamp01(value); }
    }

    public class Text : Graphic
    {
        public virtual string text { get; set; } = "";
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }

        // The host types into fields by path, so a selection changes nothing here.
        public virtual void Select()
        {
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        // What a tap on the button does: onClick when the button is active and interactable.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // eventData is ignored in this stub, unlike Unity, which answers only a left-button
            // click.
            if (isActiveAndEnabled && interactable)
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool m_isOn = true;

        public ToggleEvent onValueChanged { get; } = new ToggleEvent();

        public bool isOn
        {
            get => m_isOn;
            set
            {
                if (m_isOn != value)
                {
                    m_isOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // As with Button, the pressed button is not checked in this stub, unlike Unity, which
            // answers only a left click.
            if (isActiveAndEnabled && interactable)
            {
                isOn = !isOn;
            }
        }
    }

    public class InputField : Selectable
    {
        private string m_text = "";

        // The Text that shows what was typed.
        public Text textComponent { get; set; }

        public string text
        {
            get => m_text;
            set
            {
                m_text = value ?? "";
                if (textComponent != null)
                {
                    textComponent.text = m_text;
                }
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current => Engine.ActiveComponents().OfType<EventSystem>().FirstOrDefault(e => e.enabled);

        // The live graphics whose rect (sizeDelta scaled, around the position, in screen pixels) holds the point, topmost first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            // No raycaster is needed in this stub, unlike Unity, where only graphics under a
            // Canvas with a GraphicRaycaster are hit, and the order comes from reversing
            // Engine.ActiveComponents rather than from depth sorting.
            raycastResults.AddRange(Engine.ActiveComponents().OfType<UI.Graphic>().Reverse()
                .Where(g => g.isActiveAndEnabled && Engine.Hit(g.transform, eventData.position))
                .Select(g => new RaycastResult { gameObject = g.gameObject }));
        }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }

        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}
