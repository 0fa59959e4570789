/*
 * Base of the model effects: subclasses override Init, PlayEff and StopEff and call the base
 * versions, which show or hide the object only when m_AutoClose is set. Unity's per-frame Update
 * is forwarded as OnUpdate with the frame's delta time, so subclasses animate without an Update of
 * their own.
 */
using UnityEngine;

namespace CyriZo.Effect
{
    /// <summary>
    /// 模型特效基类：由特效数据的 Init 添加到模型上，特效播放器按名字播放、停止。
    /// 自动关闭的特效只在播放时显示物体，停止时隐藏
    /// </summary>
    public class BaseEffect : MonoBehaviour
    {
        /// <summary>
        /// 不使用时的处理方式
        /// </summary>
        public bool m_AutoClose;

        public virtual string m_ChineseName
        {
            get
            {
                return "特效";
            }
        }

        public virtual void Init()
        {
        }

        public virtual void PlayEff()
        {
            Show(true);
        }

        /// <summary>
        /// 从某一时间开始播放（动画回溯时续播），没有按时间播放的特效照 PlayEff() 播放
        /// </summary>
        public virtual void PlayEff(float startTime)
        {
            PlayEff();
        }

        public virtual void StopEff()
        {
            Show(false);
        }

        private void Show(bool able)
        {
            if (m_AutoClose)
            {
                // Deactivating the object also stops Unity from calling Update on it, so OnUpdate
                // halts while an auto-close effect is stopped.
                gameObject.SetActive(able);
            }
        }

        private void Update()
        {
            OnUpdate(Time.deltaTime);
        }

        protected virtual void OnUpdate(float delta)
        {
        }
    }
}
