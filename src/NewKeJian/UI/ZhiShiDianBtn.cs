/*
 * A Button that fades in a marker placed on an associated model while hovered, and fades it out on
 * exit or when its interactivity is changed. Init copies the line material, spawns the marker from
 * a prefab at the model's origin, records a scale factor and wires the click to a callback that
 * gets this button's index. OnShow and OnHide tween the marker material's alpha with iTween,
 * calling ApplayLineMat on each update and sending ToggleLine at the start or end. LateUpdate
 * rescales the marker by its distance from the main camera so it keeps a steady size on screen.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace NewKeJian.UI
{
    public class ZhiShiDianBtn : Button
    {

        private Camera m_UICamera;
        private Material m_LineMat;

        private Transform m_ModelTrans;

        private Renderer m_LinkModelRen;
        private Transform m_LinkModelTrans;

        private bool m_NeedUpdate;

        private float m_Rate;

        public bool Interactable
        {
            get
            {
                return interactable;
            }
            set
            {
                // Any assignment, true or false, also starts a zero-length fade-out, so the marker
                // is hidden either way.
                interactable = value;
                OnHide();
            }
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);
            OnShow(m_ModelTrans);
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            // Fading out takes 0.2 seconds, against 0.5 seconds for the fade-in on entry.
            OnHide(0.2f);
        }

        public void Init(Transform modelTrans, Camera uiCam, Material lineMat, GameObject linkPointprefab, int index, Action<int> act)
        {
            m_UICamera = uiCam;
            m_LineMat = new Material(lineMat);
            m_ModelTrans = modelTrans;

            if (modelTrans)
            {
                GameObject go = Instantiate(linkPointprefab, Vector3.zero, Quaternion.identity) as GameObject;
                go.name = linkPointprefab.name + index;
                go.transform.localScale = linkPointprefab.transform.localScale;
                go.transform.SetParent(modelTrans);
                go.transform.localPosition = Vector3.zero;

                m_LinkModelRen = go.GetComponent<Renderer>();
                m_LinkModelTrans = go.transform;

                // m_Rate is a tenth of the prefab's x scale, and LateUpdate multiplies it by the
                // camera distance; so at distance 10 the marker is back at its prefab scale.
                m_Rate = go.transform.localScale.x / 10f;

            }
            //添加监听
            onClick.RemoveAllListeners();
            onClick.AddListener(() => { act(index); });
        }
        private void OnShow(Transform modelTrans)
        {
            if (!m_ModelTrans)
                return;
            //示教点相对于屏幕位置
            Vector3 modelScreenPos = Camera.main.WorldToScreenPoint(modelTrans.position);
            //热点相对于屏幕位置
            Vector3 uiScreenPos = m_UICamera.WorldToScreenPoint(transform.GetChild(0).position);


            m_NeedUpdate = true;
            // Starting from the current alpha lets a fade-in pick up smoothly from a fade-out it
            // interrupts; Stop then cancels that earlier tween.
            float nowa = m_LinkModelRen.material.color.a;
            iTween.Stop(this.gameObject);
            iTween.ValueTo(gameObject, iTween.Hash("from", nowa, "to", 1, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuad,
                "onupdate", "ApplayLineMat", "onupdatetarget", this.gameObject, "onstart", "ToggleLine", "onstarttarget", this.gameObject, "onstartparams", true));
        }
        public void OnHide(float time = 0)
        {

            if (!m_ModelTrans)
                return;

            if (m_LinkModelTrans)
            {
                float nowa = m_LinkModelRen.material.color.a;
                iTween.Stop(this.gameObject);
                // With time 0, as when Interactable is set, the alpha goes to 0 at once and
                // ToggleLine is sent with false.
                iTween.ValueTo(gameObject, iTween.Hash("from", nowa, "to", 0, "time", time, "easetype", iTween.EaseType.easeInOutQuad,
                    "onupdate", "ApplayLineMat", "onupdatetarget", this.gameObject,
                    "oncomplete", "ToggleLine", "oncompletetarget", this.gameObject, "oncompleteparams", false));
            }
        }

        void ApplayLineMat(float value)
        {
            if (m_LinkModelRen != null)
            {
                Color c = m_LinkModelRen.material.color;
                c.a = value;
                m_LinkModelRen.material.color = c;
            }
        }

        Vector2[] CaculatePos(Vector2 startScreenPos, Vector2 endScreenPos)
        {
            Vector2[] poses = new Vector2[4];

            // The inner points sit a third of the horizontal span in from each end; e.g. from x
            // 100 to 400 they land at x 200 and 300, each at the height of its own end.
            float zeroAdjust = (endScreenPos.x - startScreenPos.x) / 3f;
            Vector2 p1 = new Vector2(startScreenPos.x + zeroAdjust, startScreenPos.y);
            Vector2 p2 = new Vector2(endScreenPos.x - zeroAdjust, endScreenPos.y);

            poses[0] = startScreenPos;
            poses[1] = p1;
            poses[2] = p2;
            poses[3] = endScreenPos;

            return poses;
        }

        void LateUpdate()
        {
            if (m_LinkModelTrans)
            {
                // Scale grows linearly with the camera distance, which keeps the marker's apparent
                // size constant.
                m_LinkModelTrans.localScale = Vector3.Distance(Camera.main.transform.position, m_LinkModelTrans.position) * m_Rate * Vector3.one;

            }
        }
        public void TogglePoint(bool able)
        {

            // m_ModelTrans being set means Init created the marker, so m_LinkModelTrans exists
            // below.
            if (!m_ModelTrans)
                return;

            m_LinkModelTrans.gameObject.SetActive(able);
        }
    }
}
