/*
 * Builds and drives a sliding left-hand panel of image buttons that a vertical scroll view holds,
 * with up and down stepping buttons. A caller runs InitZhiShiDianBtn as a coroutine once per
 * button, and each run places an instance under the content panel and adds it to a shared list.
 * InitOthers must come after those runs, because it stores the panel's resting x and sizes the
 * scroll step from the children already present. Clicking a button asks GameManager to play that
 * button's index, then slides the panel off and disables every button. Reset slides the panel back
 * and shows the link points again.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using NewKeJian.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace NewKeJian.UI
{
    /// <summary>
    /// 知识点UI管理根节点
    /// </summary>
    public class ZhiShiDianUIRoot : MonoBehaviour
    {
        public GameObject m_ZhiShiDianBtnPrefab;
        public Material m_LineMat;
        public GameObject m_LinkPointPrefab;
        public GameObject m_Panel_Left;
        public Transform m_Panel_ZhiShiDian;
        public Camera m_UICamera;

        /// <summary>
        /// 滚动空间
        /// </summary>
        private ScrollRect m_ScrollRect_ZhiShiDian;
        /// <summary>
        /// 滚动空间向上按钮
        /// </summary>
        private Button m_Btn_ZhiShiDianUp;
        /// <summary>
        /// 滚动空间向下按钮
        /// </summary>
        private Button m_Btn_ZhiShiDianDown;
        /// <summary>
        /// 左侧面板初始位置
        /// </summary>
        private float m_PosX_LeftPanel;

        /// <summary>
        /// Holds the buttons in creation order; ToggleBtns and ToggleBntLinkPoint act only on
        /// buttons that InitZhiShiDianBtn has already added here.
        /// </summary>
        private List<ZhiShiDianBtn> m_ZhiShiDianBtns = new List<ZhiShiDianBtn>();

        private void Awake()
        {
        }
        /// <summary>
        /// 初始化知识点按钮
        /// </summary>
        /// <param name="index"></param>
        /// <param name="zhiShiDianImg"></param>
        public IEnumerator InitZhiShiDianBtn(int index, Sprite zhiShiDianImg, string linkPosString, Transform actorTrans)
        {
            GameObject button = Instantiate(m_ZhiShiDianBtnPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            // Yielding an ordinary object makes Unity resume this coroutine on a later frame, so
            // the setup below runs one frame after instantiation.
            yield return button;
            button.name = "Button_" + index;
            //设定按钮的父节点
            button.transform.SetParent(m_Panel_ZhiShiDian);
            // SetParent keeps the world transform by default, so local position and scale are
            // reset to fit the new parent.
            button.transform.localPosition = Vector3.zero;
            button.transform.localScale = Vector3.one;
            //设定图片
            Image btnImage =  button.gameObject.GetComponent<Image>();
            btnImage.sprite = zhiShiDianImg;
            Transform modelTrans = null;
            // With a null or empty name, modelTrans stays null when passed to Init, and actorTrans
            // is not touched.
            if (!string.IsNullOrEmpty(linkPosString))
            {
                modelTrans = actorTrans.FindChild(linkPosString);
            }
            ZhiShiDianBtn btn = button.GetComponent<ZhiShiDianBtn>();
            btn.Init(modelTrans, m_UICamera, m_LineMat, m_LinkPointPrefab, index, OnClickBtn);

            m_ZhiShiDianBtns.Add(btn);
        }

        /// <summary>
        /// 初始化其他
        /// </summary>
        public void InitOthers()
        {
            // Records the shown x position that both slide directions start from, so call this
            // while the panel rests in its shown spot.
            m_PosX_LeftPanel = m_Panel_Left.transform.localPosition.x;
            InitZhiShiDianScroll();
        }
        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            TogglePanel(true);
            ToggleBntLinkPoint(true);
        }

        #region 按钮回调
        /// <summary>
        /// 按钮点击回调
        /// </summary>
        /// <param name="index"></param>
        private void OnClickBtn(int index)
        {
            GameManager._Instance.PlayAction(index);
            TogglePanel(false);
            ToggleBntLinkPoint(false);
        }
        /// <summary>
        /// 左侧面板出现/隐藏
        /// </summary>
        /// <param name="able"></param>
        private void TogglePanel(bool able)
        {
            // Stops any running move first, so that a quick show after a hide does not compete
            // with an unfinished tween.
            iTween.Stop(m_Panel_Left);
            float desPosX = m_PosX_LeftPanel;
            if (able)
            {
                // The buttons become interactable again only when iTween calls ToggleBtns(true) by
                // name on this GameObject after the slide, so they stay disabled while moving in.
                iTween.MoveTo(m_Panel_Left, iTween.Hash("x", desPosX, "time", 0.2f, "ignoretimescale", true, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad, "oncomplete", "ToggleBtns", "oncompleteparams", true, "oncompletetarget", this.gameObject));
            }
            if (!able)
            {
                RectTransform rectf = m_Panel_Left.GetComponent<RectTransform>();
                // Moves the panel left by its width plus its anchored x; for example, a resting x
                // of 100, a width of 300 and an anchored x of 20 give 100 - 320 = -220.
                desPosX -= rectf.rect.width + rectf.anchoredPosition.x;
                ToggleBtns(able);
                iTween.MoveTo(m_Panel_Left, iTween.Hash("x", desPosX, "time", 0.2f, "ignoretimescale", true, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
            }
        }

        /// <summary>
        /// 设置知识点按钮是否可见交互
        /// </summary>
        /// <param name="able"></param>
        private void ToggleBtns(bool able)
        {
            for (int i = 0; i < m_ZhiShiDianBtns.Count; i++)
            {
                m_ZhiShiDianBtns[i].Interactable = able;
            }
        }

        private void ToggleBntLinkPoint(bool able)
        {
            for (int i = 0; i < m_ZhiShiDianBtns.Count; i++)
            {
                m_ZhiShiDianBtns[i].TogglePoint(able);
            }
        }
        #endregion 按钮回调

        #region 滚动空间
        /// <summary>
        /// 初始化知识点滚动空间
        /// </summary>
        private void InitZhiShiDianScroll()
        {
            // With no children, it logs and returns before the up/down buttons and the scroll
            // listener are looked up.
            if (m_Panel_ZhiShiDian.childCount <= 0)
            {
                Debug.LogError("请先编辑交互！！！");
                return;
            }
            float spaceY = m_Panel_ZhiShiDian.GetComponent<VerticalLayoutGroup>().spacing;
            float btnHeight = spaceY + m_Panel_ZhiShiDian.GetChild(0).GetComponent<RectTransform>().sizeDelta.y;
            float allContentHeight = m_Panel_ZhiShiDian.childCount * btnHeight - spaceY;
            allContentHeight -= m_Panel_ZhiShiDian.parent.GetComponent<RectTransform>().sizeDelta.y;
            // For example, 5 buttons 80 tall with spacing 10 give a btnHeight of 90 and content of
            // 5*90-10 = 440; a 200-high viewport leaves 240 to scroll, so each click moves 90/240
            // = 0.375 of the normalized range.
            float offset = btnHeight / allContentHeight;
            
            m_ScrollRect_ZhiShiDian = m_Panel_Left.transform.GetComponentInChildren<ScrollRect>();
            m_Btn_ZhiShiDianUp = m_Panel_Left.transform.FindChild("Button_Up").GetComponent<Button>();
            m_Btn_ZhiShiDianDown = m_Panel_Left.transform.FindChild("Button_Down").GetComponent<Button>();

            // Clearing the listeners first keeps repeated InitOthers calls from stacking duplicate
            // handlers.
            m_Btn_ZhiShiDianDown.onClick.RemoveAllListeners();
            // The down button uses a negative step because a verticalNormalizedPosition of 1 is
            // the top and 0 is the bottom.
            m_Btn_ZhiShiDianDown.onClick.AddListener(() => ClickMoveScroll(-offset));
            m_Btn_ZhiShiDianUp.onClick.RemoveAllListeners();
            m_Btn_ZhiShiDianUp.onClick.AddListener(() => ClickMoveScroll(offset));

            m_ScrollRect_ZhiShiDian.onValueChanged.RemoveAllListeners();
            m_ScrollRect_ZhiShiDian.onValueChanged.AddListener(OnUpdateScrollBtnState);
            //显示按钮设定
            float scrollHeight = m_ScrollRect_ZhiShiDian.gameObject.GetComponent<RectTransform>().sizeDelta.y;
            float thisHeight = m_ScrollRect_ZhiShiDian.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.y;
            // Content that fits within the view disables both buttons, since no scroll change will
            // ever fire OnUpdateScrollBtnState to set them.
            if (thisHeight <= scrollHeight)
            {
                m_Btn_ZhiShiDianDown.interactable = false;
                m_Btn_ZhiShiDianUp.interactable = false;
            }
        }
        /// <summary>
        /// 点击按钮滚动
        /// </summary>
        /// <param name="offset"></param>
        private void ClickMoveScroll(float offset)
        {
            float value = m_ScrollRect_ZhiShiDian.verticalNormalizedPosition;
            value += offset;
            // Clamping keeps the position in range; for example, 0.9 + 0.375 becomes 1, which
            // lands exactly on the top end.
            value = Mathf.Clamp(value, 0, 1);
            m_ScrollRect_ZhiShiDian.verticalNormalizedPosition = value;
        }

        private void OnUpdateScrollBtnState(Vector2 value)
        {
            // The tolerance absorbs float error at the ends. A step can go from one end straight
            // to the other, so each end also frees the other button.
            if (value.y <= 0.0001f)
            {
                m_Btn_ZhiShiDianDown.interactable = false;
                m_Btn_ZhiShiDianUp.interactable = true;
                return;
            }
            if (value.y >= 0.9999f)
            {
                m_Btn_ZhiShiDianUp.interactable = false;
                m_Btn_ZhiShiDianDown.interactable = true;
                return;
            }
            // Between the two ends, both directions are available, so any button that an end had
            // disabled is turned back on.
            if (!m_Btn_ZhiShiDianDown.interactable)
            {
                m_Btn_ZhiShiDianDown.interactable = true;
            }
            if (!m_Btn_ZhiShiDianUp.interactable)
            {
                m_Btn_ZhiShiDianUp.interactable = true;
            }
        }

        #endregion 滚动空间
    }
}
