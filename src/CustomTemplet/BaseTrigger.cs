/*
 * A clickable hot zone. It adds a disabled trigger box collider on init, turns the collider on
 * after the configured open delay, and sends each mouse click on it to the single listener given
 * through InitActions.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;

namespace CustomTemplet
{
    public class BaseTrigger : Trigger_Base
    {
        protected override void InitTrigger()
        {
            m_Collider = gameObject.AddComponent<BoxCollider>();
            m_Collider.isTrigger = true;
            m_Collider.enabled = false;
        }

        /// <summary>
        /// Replaces any earlier event, so only the action from the latest call runs.
        /// </summary>
        public void InitActions(UnityAction clickAction)
        {
            m_ClickEvent = new UnityEvent();
            m_ClickEvent.AddListener(clickAction);

        }

        public override void Open(float overTime = 0)
        {
            // Waits m_OpenTime minus overTime, never below zero: with m_OpenTime 3, overTime 1
            // waits 2 seconds, and overTime 5 opens at once. It is started by name so that Close
            // can stop it.
            StartCoroutine("OnOpen", Mathf.Clamp(m_OpenTime - overTime, 0, float.PositiveInfinity));
        }

        private IEnumerator OnOpen(float time)
        {
            yield return new WaitForSeconds(time);
            m_Collider.enabled = true;
        }

        public override void Close()
        {
            StopCoroutine("OnOpen");
            m_Collider.enabled = false;
        }

        /// <summary>
        /// Unity sends this only while the collider is enabled, so clicks do nothing between Close
        /// and the end of the open delay.
        /// </summary>
        protected void OnMouseUpAsButton()
        {
            Debug.Log("Get Click" + gameObject.name);
            if (m_ClickEvent != null)
            {
                m_ClickEvent.Invoke();
            }
        }
    }
}
