/*
 * A Button that runs one bound callback as soon as the pointer goes down, before any click
 * completes. BindAction replaces any earlier callback, and until one is bound a press does only
 * the base Button handling.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace NewKeJian.UI
{
    public class FullScreenBtn : Button
    {
        private UnityAction m_DownAction;

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            if (m_DownAction != null)
            {
                m_DownAction();
            }
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
        }

        public void BindAction(UnityAction action)
        {
            m_DownAction = new UnityAction(action);
        }
    }
}
