/*
 * Shows UI images through a UIImageManager found in the scene, and adds rollback playback and
 * reset to the base image player. init must run before any show, hide or clear, because it finds
 * and initialises the manager. Normal and rollback plays both show the image with the link-model
 * transform from CustomImageInfData. A rollback adds the data to m_CurrentImgDatas itself instead
 * of calling base.OnPlay; OnStop hides the image.
 */
using CyriZo.Data;
using CyriZo.Player;
using NewKeJian.UI;
using System.Collections.Generic;
using UnityEngine;

namespace CustomTemplet
{
    public class CustomUIImgPlayer : BaseImagePlayer
    {
        [SerializeField]
        private UIImageManager m_UIImageManager;

        public void init()
        {
            // Searches the children of the object named "UIImageManager" for the component, then
            // initialises it before first use.
            m_UIImageManager = GameObject.Find("UIImageManager").transform.GetComponentInChildren<UIImageManager>();
            m_UIImageManager.Init();
        }

        public void PlayInterImage(Sprite sprite)
        {
            // Inter images are shown with no link transform and are not added to
            // m_CurrentImgDatas.
            m_UIImageManager.ShowImg(sprite, -1, null);
        }

        protected override void OnPlay(UIImageData data)
        {
            // The link transform is resolved under this player's parent and cached in the config
            // data after the first successful lookup.
            m_UIImageManager.ShowImg(data.GetImage(), -1, data.GetConfigData<CustomImageInfData>().GetLinkModelTrans(transform.parent));
            base.OnPlay(data);
        }

        /// <summary>
        /// 动画回溯时调用，用以播放、续播UI图片
        /// </summary>
        /// <param name="key">所属动画</param>
        /// <param name="id">UI图片ID</param>
        public void Play_Back(string key, int id, float time)
        {
            List<UIImageData> datas = null;
            // An unknown animation key or an out-of-range id only logs an error and shows nothing.
            if (m_UIImageDatas.TryGetValue(key, out datas))
            {
                if (id >= 0 && id < datas.Count)
                {
                    OnPlay_Back(datas[id], time);
                }
                else
                {
                    Debug.LogError(string.Format("播放UI图片ID越界： 动画名{0}；   id： {1}", key, id));
                }
            }
            else
            {
                Debug.LogError("UI图片播放：动画未使用，或者动画不存在： " + key);
            }
        }

        protected void OnPlay_Back(UIImageData data, float time)
        {
            m_UIImageManager.ShowImg(data.GetImage(), -1, data.GetConfigData<CustomImageInfData>().GetLinkModelTrans(transform.parent));
            // Added only once, so a repeated rollback does not track the same image twice.
            if (!m_CurrentImgDatas.Contains(data))
            {
                m_CurrentImgDatas.Add(data);
            }
        }

        protected override void OnStop(UIImageData data)
        {
            // Base stop handling runs first, and then the image is hidden in the manager.
            base.OnStop(data);
            m_UIImageManager.HideImg(data.GetImage());
        }

        public override void Reset()
        {
            base.Reset();
            // Clears every image the manager shows, after the base reset.
            m_UIImageManager.Clear();
        }
        public void Reset(string animName)
        {
            // Clears all images in the manager, whatever animName is; the base player's state is
            // left as it is.
            m_UIImageManager.Clear();
        }
    }
}
