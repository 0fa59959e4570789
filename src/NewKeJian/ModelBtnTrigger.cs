/*
 * Component on each model button that reports clicks made outside any UI element to the callback
 * and index given in Init, one frame after the click.
 */
using System;
using System.Collections;
using NewKeJian.Manager;
using UnityEngine;
namespace NewKeJian
{
    public class ModelBtnTrigger:MonoBehaviour
    {
        protected int m_Index;
        public int Index { get { return m_Index; } }

        protected Action<int> m_Action;

        public void Init(Action<int> action,int index)
        {
            m_Index = index;
            m_Action = action;
        }
        /// <summary>
        /// 射线触发方法，just 点击
        /// </summary>
        protected virtual void OnMouseDown()
        {
            if (!GameManager._Instance.IsOnUI)
            {
                // Started by name so Reset can stop a pending run with StopCoroutine by the same
                // name.
                StartCoroutine("OnExecute");
            }
        }

        /// <summary>
        /// Waits one frame, then runs the button's action with its index.
        /// </summary>
        protected virtual IEnumerator OnExecute()
        {
            yield return null;
            m_Action(m_Index);
        }
        public void Reset()
        {
            StopCoroutine("OnExecute");
        }
    }
}
