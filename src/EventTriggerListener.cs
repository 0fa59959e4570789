/*
 * Gives any object one click callback: Get reuses the listener already on the object or adds one,
 * and the event system's pointer click invokes onClick with that object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// UI事件监听：Get 取得（或挂上）物体上的监听器，点击时回调 onClick
/// </summary>
public class EventTriggerListener : MonoBehaviour, IPointerClickHandler
{
    public delegate void VoidDelegate(GameObject go);
    /// <summary>
    /// Callers may assign or combine delegates here; while it is null, clicks are ignored.
    /// </summary>
    public VoidDelegate onClick;

    public static EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null)
        {
            listener = go.AddComponent<EventTriggerListener>();
        }
        return listener;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }
}
