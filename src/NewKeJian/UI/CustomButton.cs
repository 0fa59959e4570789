/*
 * A Button that also raises two UnityEvents when the pointer enters or leaves it, after the base
 * class has updated its visual state. The events fire only while the button is interactable, so a
 * disabled button runs no hover actions.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace NewKeJian.UI
{
    public class CustomButton : Button
    {
        public UnityEvent m_OnPointerEnterAction = new UnityEvent();

        public UnityEvent m_OnPointerExitAction = new UnityEvent();

        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);
            if (interactable)
                m_OnPointerEnterAction.Invoke();
        }
        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);

            if (interactable)
                m_OnPointerExitAction.Invoke();
        }
    }
}
