/*
 * Tracks which UI images are currently active, chosen by animation key and index. InitUIImageDatas
 * stores a list per key. Play adds the chosen entry to m_CurrentImgDatas at most once, and Stop
 * removes it. Reset calls ResetInfo on each active entry and empties the list. No image is drawn
 * here; the virtual OnPlay and OnStop are where subclasses react.
 */
using CyriZo.Data;
using System.Collections.Generic;
using UnityEngine;

namespace CyriZo.Player
{
    public class BaseImagePlayer : MonoBehaviour
    {
        /// <summary>
        /// Key:动画名-》List
        /// m_UIImageList:序号-》UI图片
        /// </summary>
        protected Dictionary<string, List<UIImageData>> m_UIImageDatas;

        protected List<UIImageData> m_CurrentImgDatas = new List<UIImageData>();

        //---------------------------------------初始化部分
        private void Awake()
        {
            m_UIImageDatas = new Dictionary<string, List<UIImageData>>();
        }

        ///<summary>
        ///设置特定key值对应的UI图片播放列表
        /// </summary>
        public virtual void  InitUIImageDatas(string key, List<UIImageData> uiImageList)
        {
            // A key is accepted once; a second call logs and keeps the first list.
            if (m_UIImageDatas.ContainsKey(key))
            {
                Debug.LogError("动画" + key + "的UI图片数据已存在");
                return;
            }
            m_UIImageDatas.Add(key, uiImageList);
        }

        //---------------------------------------播放部分

        ///<summary>
        /// 根据 key值（特定动画）和 id ，播放特定的UI图片
        /// </summary>
        public void Play(string key, int id)
        {
            List<UIImageData> uiImageList = null;
            if (m_UIImageDatas.TryGetValue(key, out uiImageList))
            {
                if (id >= 0 && id < uiImageList.Count)
                {
                    OnPlay(uiImageList[id]);
                }
                else
                {
                    Debug.LogError(string.Format("播放UI图片ID越界： 动画名{0}；   id： {1}", key,id));
                }
            }
            else
            {
                Debug.LogError("UI图片播放：动画未使用，或者动画不存在： " + key);
            }
        }
        protected virtual void OnPlay(UIImageData data)
        {
            // The check keeps each entry listed once, so playing it twice and stopping it once
            // leaves it inactive.
            if (!m_CurrentImgDatas.Contains(data))
            { m_CurrentImgDatas.Add(data); }
        }

        ///<summary>
        /// 根据 key值（特定动画）和 id ，停止特定的UI图片
        /// </summary>
        public void Stop(string key, int id)
        {
            List<UIImageData> uiImageList = null;
            if (m_UIImageDatas.TryGetValue(key, out uiImageList))
            {
                // Unlike Play, an unknown key or an index out of range is passed over without a
                // log.
                if (id >= 0 && id < uiImageList.Count)
                {
                    OnStop(uiImageList[id]);
                }
            }
        }
        protected virtual void OnStop(UIImageData data)
        {
            if (m_CurrentImgDatas.Contains(data))
            { m_CurrentImgDatas.Remove(data); }
        }

        //---------------------------------------重置部分
        public virtual void Reset()
        {
            // Only entries still active are reset; stopped ones keep their state.
            for (int i = 0; i < m_CurrentImgDatas.Count; i++)
            {
                m_CurrentImgDatas[i].ResetInfo();
            }
            m_CurrentImgDatas.Clear();
            Debug.Log("Reset UIImage!");
        }

        //---------------------------------------轮询部分

        private void Update()
        {
        }

        protected virtual void Update(float delta)
        {
           
        }

     
    }
}
