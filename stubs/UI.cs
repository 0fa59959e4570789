// Stand-in for the Unity engine's events (UnityEngine.Events), event system
// (UnityEngine.EventSystems) and UI (UnityEngine.UI): buttons, images, texts, scroll views and
// layout values. Nothing is drawn; pointer events come from the host (Engine.Click and friends).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Listeners added at run time are not serialized, so Instantiate gives a copy none.</summary>
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] List<UnityAction> m_Calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        public void RemoveAllListeners() { m_Calls.Clear(); }
        public void Invoke() { foreach (UnityAction call in m_Calls.ToArray()) call(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0>
    {
        [NonSerialized] List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
        public void RemoveAllListeners() { m_Calls.Clear(); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in m_Calls.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }

    public class PointerEventData
    {
        /// <summary>
        /// The event system is ignored and the data carries no position, button or press target,
        /// while Unity's stores the event system and fills those fields.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }
    }

    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        void Awake() { current = this; }

        /// <summary>True while the host's pointer is on a UI object.</summary>
        public bool IsPointerOverGameObject() { return Engine.s_PointerOverUI; }
    }
}

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
    {
        [SerializeField] bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        /// <summary>
        /// These are empty here, whereas Unity's Selectable changes its visual state on enter, exit
        /// and down.
        /// </summary>
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnPointerDown(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        /// <summary>Presses only while active and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Unlike Unity's Button, this checks no parent CanvasGroup's interactable flag and no
            // mouse button.
            if (!enabled || !gameObject.activeInHierarchy || !interactable) return;
            m_OnClick.Invoke();
        }
    }

    public class Graphic : UIBehaviour
    {
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    /// <summary>Setting the normalized position raises onValueChanged, as a drag would.</summary>
    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] float m_VerticalNormalizedPosition = 1f;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public float verticalNormalizedPosition
        {
            get { return m_VerticalNormalizedPosition; }
            set
            {
                m_VerticalNormalizedPosition = Mathf.Clamp01(value);
                // The raised value's x is always 0 here, while Unity's reports the horizontal
                // position too.
                m_OnValueChanged.Invoke(new Vector2(0, m_VerticalNormalizedPosition));
            }
        }
    }

    public class VerticalLayoutGroup : UIBehaviour
    {
        /// <summary>
        /// This only holds the value: nothing here arranges the children, unlike Unity's layout
        /// group.
        /// </summary>
        public float spacing;
    }

    public class LayoutElement : UIBehaviour
    {
        public float minHeight;
        public float preferredHeight;
    }
}
