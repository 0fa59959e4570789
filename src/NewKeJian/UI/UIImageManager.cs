/*
 * Slides pictures in from the screen edges onto child Image slots and links each one to a model
 * through a Line. Init gathers the children, adds a Line to each, and precomputes a shown and a
 * hidden coordinate per slot from the slot widths and half the canvas size. The first half of the
 * slots serves portrait and the second half landscape. ShowImg picks a slot and tweens it with
 * iTween along x in portrait or y in landscape, calling the Line's Toggle with the model when the
 * slide ends. HideImg slides the slot back, and ClearImg then empties it. The last shown request
 * is kept so ChangeScreen can replay it after flipping orientation.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using NewKeJian.UI;

namespace NewKeJian.UI
{
    public class UIImageManager : MonoBehaviour
    {
        //总共8个ui用来存储和显示图片，按照上、右、下、左的顺序来进行查找和存储（8个一共分为两组，index>=4的顺序适用于横屏）
        private Image[] m_Images;

        private float[] m_TargetPos;
        private float[] m_HidePos;

        private bool isshowing = false;
        private Sprite nowsprite;
        private int nowimgPosIndex;
        private Transform nowlinkModelTrans;

        private bool isVertical = true;//设定的屏幕方向，0 是横屏， 1是竖屏

        public Material m_LineMat;

        public void Init()
        {
            // The slot count follows the child count; the two eight-entry position arrays below
            // expect eight children, with the first and the middle child supplying the short and
            // long widths.
            m_Images = new Image[transform.childCount];
            for (int i = 0; i < transform.childCount; i++)
            {
                m_Images[i] = transform.GetChild(i).gameObject.GetComponent<Image>();
                Line line = m_Images[i].gameObject.AddComponent<Line>();
                line.m_Mat = m_LineMat;
                // The UI camera is looked up under this object's grandparent, the same object
                // whose RectTransform gives the canvas size.
                line.m_TagCam = transform.parent.parent.GetComponentInChildren<Camera>();//ui界面初始化时
                line.m_Width = 0.01f;
            }
            float shortwidth = m_Images[0].rectTransform.sizeDelta.x;
            float longwidth = m_Images[m_Images.Length / 2].rectTransform.sizeDelta.x;
            RectTransform rt = transform.parent.parent.GetComponent<RectTransform>();
            float canvesWidth = rt.sizeDelta.x / 2;
            float canvesHeight = rt.sizeDelta.y / 2;
            // Each shown position leaves the slot's width inside the edge; e.g. a canvas 1280 wide
            // gives canvesWidth 640, and a slot 200 wide stops at 440 for entries 0 and 3 and at
            // -440 for entries 1 and 2. The hide positions below sit at the edge itself, ±640.
            m_TargetPos = new float[]{ (shortwidth*-1+canvesWidth),(shortwidth-canvesWidth),
                (shortwidth-canvesWidth),(shortwidth*-1+canvesWidth),
                (longwidth-canvesHeight),(longwidth*-1+canvesHeight),( longwidth*-1+canvesHeight),(longwidth-canvesHeight)};
            m_HidePos = new float[]{ (canvesWidth),(canvesWidth*-1),
             (canvesWidth*-1),(canvesWidth),
             -canvesHeight,canvesHeight,canvesHeight,-canvesHeight};
        }

        public void ShowImg(Sprite sprite, int imgPosIndex, Transform linkModelTrans)
        {
            int index = imgPosIndex;
            // -1 takes the first free slot, or the slot already holding this sprite, among the
            // current orientation's half; if none is found the index stays -1 and an error is
            // logged.
            if (imgPosIndex == -1)//传入位置为-1时，自动分配位置
            {
                // The index found here is relative to the half, and the landscape branch below
                // adds the half-length offset back.
                int start = isVertical ? 0 : m_Images.Length / 2;
                for (int i = 0; i < m_Images.Length / 2; i++)
                {
                    if (m_Images[start + i].sprite == null || m_Images[start + i].sprite == sprite)//为空时插入，已经存在时替换
                    {
                        index = i;
                        break;
                    }
                }
                if (index < 0 || index >= m_Images.Length)
                {
                    Debug.LogError("UIImage Pos Index Error: " + index);
                    return;
                }
            }
            // Kept so ChangeScreen can show it again in the other orientation.
            isshowing = true;
            nowsprite = sprite;
            // The requested index is stored, not the resolved one, so a replay with -1 searches
            // again in the new orientation's half.
            nowimgPosIndex = imgPosIndex;
            nowlinkModelTrans = linkModelTrans;
            if (isVertical)
            {
                m_Images[index].sprite = sprite;
                // Portrait slides along x and landscape along y, matching the axes used in the two
                // halves of m_TargetPos and m_HidePos.
                MoveImg(m_Images[index], m_TargetPos[index], linkModelTrans);
            }
            else
            {
                m_Images[index + m_Images.Length / 2].sprite = sprite;
                MoveImg(m_Images[index + m_Images.Length / 2], m_TargetPos[index + m_Images.Length / 2], linkModelTrans);
            }
        }

        public void HideImg(Sprite sprite)
        {
            if (sprite == nowsprite)
            {
                isshowing = false;
            }
            for (int i = 0; i < m_Images.Length; i++)
            {
                // Only the first slot holding this sprite is hidden.
                if (m_Images[i].sprite == sprite)
                {
                    HideImg(m_Images[i], m_HidePos[i]);
                    break;
                }
            }
        }

        private void MoveImg(Image image, float posX, Transform modelPoint = null)
        {
            // Stopping the running tween first lets a new show or hide take over a slot that is
            // still moving.
            iTween.Stop(image.gameObject);
            if (modelPoint == null)
            {
                // With no model, Line.Toggle receives the image's own transform and treats it as
                // no target, so no connector is drawn.
                modelPoint = image.gameObject.transform;
            }
            if (isVertical)
            {
                // When the 0.3-second slide ends, iTween calls Toggle by name on the image's
                // GameObject, which sets the Line's target. The Show(true) below takes effect only
                // from then on.
                iTween.MoveTo(image.gameObject, iTween.Hash("x", posX, "time", 0.3f, "islocal", true,
                   "oncomplete", "Toggle", "oncompletetarget", image.gameObject, "oncompleteparams", modelPoint));
            }
            else
            {
                iTween.MoveTo(image.gameObject, iTween.Hash("y", posX, "time", 0.3f, "islocal", true,
                   "oncomplete", "Toggle", "oncompletetarget", image.gameObject, "oncompleteparams", modelPoint));
            }

            image.gameObject.GetComponent<Line>().Show(true);
        }

        private void HideImg(Image image, float PosX)
        {
            iTween.Stop(image.gameObject);

            if (isVertical)
            {
                // The completion callback is sent by name to this manager's GameObject, which is
                // how the private ClearImg gets called.
                iTween.MoveTo(image.gameObject, iTween.Hash("x", PosX, "time", 0.3f, "islocal", true,
                   "oncomplete", "ClearImg", "oncompletetarget", gameObject, "oncompleteparams", image));
            }
            else
            {
                iTween.MoveTo(image.gameObject, iTween.Hash("y", PosX, "time", 0.3f, "islocal", true,
                   "oncomplete", "ClearImg", "oncompletetarget", gameObject, "oncompleteparams", image));
            }
            // The connector disappears as soon as the slide out begins, not when it ends.
            image.gameObject.GetComponent<Line>().Show(false);
        }

        private void ClearImg(Image img)
        {
            img.sprite = null;
            img.GetComponent<Line>().Toggle(null);
        }

        //手动清理界面上的image数据
        public void Clear()
        {
            isshowing = false;
            // Every slot is snapped to anchoredPosition.x 0 without a tween and loses its sprite
            // and line target, whatever the orientation.
            for (int i = 0; i < m_Images.Length; i++)
            {
                iTween.Stop(m_Images[i].gameObject);
                RectTransform tran = m_Images[i].GetComponent<RectTransform>();
                Vector2 localpos = tran.anchoredPosition;
                localpos.x = 0;
                tran.anchoredPosition = localpos;
                m_Images[i].sprite = null;
                m_Images[i].GetComponent<Line>().Toggle(null);
            }
        }

        //屏幕切换时调用
        public void ChangeScreen()
        {
            isVertical = !isVertical;
            // Redraws the last picture ShowImg showed, if it is still shown.
            if (isshowing)
            {
                // Clearing first empties the slot used in the old orientation before the same
                // request is shown again in the new one.
                Clear();
                ShowImg(nowsprite, nowimgPosIndex, nowlinkModelTrans);
            }
        }
    }
}
