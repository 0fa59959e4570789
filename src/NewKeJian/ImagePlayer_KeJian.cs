/*
 * Image player that forwards UI image playback to a UIImageManager found in the scene. Each played
 * image is shown at the slot index and linked model transform from its ImageInf_KeJian config;
 * stopping or resetting hides or clears those images before the base player runs.
 */
using UnityEngine;
using NewKeJian.Data;
using NewKeJian.Manager;
using NewKeJian.UI;
using CyriZo.Player;
using CyriZo.Data;
namespace NewKeJian
{
    public class ImagePlayer_KeJian : BaseImagePlayer
    {
        [SerializeField]
        private UIImageManager m_UIImageManager;
        [SerializeField]
        private Transform m_ModelParent;

        /// <summary>
        /// Must run before any image plays: it looks up the object named UIImageManager and takes
        /// the first UIImageManager on it or its children.
        /// </summary>
        public void init() {
            m_UIImageManager = GameObject.Find("UIImageManager").transform.GetComponentInChildren<UIImageManager>();
            m_UIImageManager.Init();
        }
       public void ClearDatas()
       {
            m_UIImageDatas.Clear();
            Reset();
       }
        protected override void OnPlay(UIImageData data)
        {
            m_UIImageManager.ShowImg(data.GetImage(), data.GetConfigData<ImageInf_KeJian>().imgPosIndex, data.GetConfigData<ImageInf_KeJian>().GetLinkModelTrans(m_ModelParent));
            base.OnPlay(data);
        }
        protected override void OnStop(UIImageData data)
        {
            m_UIImageManager.HideImg(data.GetImage());
            base.OnStop(data);
        }


        public override void Reset()
        {
            m_UIImageManager.Clear();
            base.Reset();
        }
    }
}
