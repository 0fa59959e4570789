/*
 * Shared constants and two writable static IDs. It holds file and folder names used to build load
 * paths, format patterns for naming created objects, and a thumbnail pixel size.
 */
using UnityEngine;

namespace Common
{
    public static class GenelDefine
    {
        public static readonly int m_SavedViewLength = 5;

        /// <summary>
        /// Appended straight onto the templet folder path in GameManager.startLoad with no
        /// separator, so that path must end with one.
        /// </summary>
        public readonly static string DataName_Custom = "CustomData.Nml";
        public readonly static string ArtResPath_Interaction = "InteractionRes";

        /// <summary>
        /// Used as the last segment of {bornEffPath}/{effName}/{BornEffectName} in
        /// GameManager.LoadBornEffect.
        /// </summary>
        public readonly static string BornEffectName = "BornEffect_Android.unity3d";

        public static readonly string m_DefaultViewName = "视角{0}";

        public static readonly int m_PicWidth = 320;
        public static readonly int m_PicHeight = 180;

        public static readonly string m_ViewBtnName = "ViewButton{0}";

        public static int m_UserID = -1;
        public static int m_KeJianID = -1;

        public static readonly string m_WordCtrlName = "Text_Ctrl";

        public static readonly string m_WordName = "Text_{0}";

        public static readonly string m_BtnPointName = "btnpoint_{0}";

        public static readonly string m_ImgPointName = "uiimgpoint_{0}_{1}";
    }

}
