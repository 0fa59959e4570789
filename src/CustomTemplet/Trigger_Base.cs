/*
 * Base class for hot zones. Init stores the open delay, parents, places and scales the object, and
 * then calls the InitTrigger hook. Subclasses override InitTrigger, Open and Close, whose base
 * versions do nothing.
 */
using UnityEngine;
using UnityEngine.Events;

namespace CustomTemplet
{
    public class Trigger_Base : MonoBehaviour
    {
        [SerializeField]
        protected UnityEvent m_ClickEvent;

        [SerializeField]
        protected float m_OpenTime;

        /// <summary>
        /// Created by subclasses in InitTrigger; null until Init has run.
        /// </summary>
        protected Collider m_Collider;
        /// <summary>
        /// 初始化信息
        /// </summary>
        /// <param name="openTime"></param>
        /// <param name="localPos"></param>
        /// <param name="localScale"></param>
        /// <param name="parent"></param>
        public void Init(float openTime, Vector3 localPos, Vector3 localScale, Transform parent)
        {
            m_OpenTime = openTime;
            transform.SetParent(parent);
            transform.localPosition = localPos;
            transform.localScale = localScale;
            // Runs last, after parenting and scaling, so subclasses can read the final local
            // scale.
            InitTrigger();
        }
        /// <summary>
        /// 初始化事件
        /// </summary>
        public void InitAction()
        {
        }

        /// <summary>
        /// 初始化热点
        /// </summary>
        protected virtual void InitTrigger()
        {

        }

        /// <summary>
        /// 打开热区
        /// </summary>
        /// <param name="overTime"></param>
        public virtual void Open(float overTime = 0)
        {

        }

        public virtual void Close()
        {

        }
    }
}
