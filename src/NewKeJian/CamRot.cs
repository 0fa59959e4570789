/*
 * Orbit camera controller for viewing a model. This transform is a pivot whose rotation sets the
 * view angle, its first child is the real camera placed camModelDis along local z, and panning
 * moves the model itself. Init reads the idle viewpoint and the limits. SetPosition, Reset,
 * OnDoubleClickZoom and ZoomAction animate to a viewpoint through iTween, while LateUpdate polls
 * the mouse each frame to rotate, pan or zoom. m_EnableCtrl is off while a tween runs. m_OffsetX
 * and m_OffsetY hold the pitch and yaw that mouse rotation builds on, and they are re-read from
 * the pivot whenever control is handed back.
 */
using UnityEngine;
using NewKeJian.Data;
using NewKeJian.Manager;

namespace NewKeJian
{
    public class CamRot : MonoBehaviour
    {
        ViewPoint_KeJian[] m_CamViewDatas;
        Transform m_Model;
        public float m_RotSpeed;
        public float m_ZoomSpeed;

        AnglePosLimit_KeJian m_anglePosLimit;
        float rotSpeed { get { return m_RotSpeed; } }

        Transform m_RealCam;

        Vector3 m_Angle;
        Vector3 m_DownScreenPos;

        /// <summary>
        /// The one mouse handler active at present; null means none, which keeps rotate, pan and
        /// zoom from running together.
        /// </summary>
        System.Action<float> m_MouseAction;


        bool m_EnableCtrl;

        Quaternion m_StartRot, m_EndRot;
        Vector3 m_StartPos, m_EndPos,m_StartModelPos,m_EndModelPos;

        /// <summary>
        /// Pitch and yaw in degrees, kept apart from the transform so that pitch can be clamped as
        /// a signed angle.
        /// </summary>
        float m_OffsetX, m_OffsetY;

        public void Init(Transform modelTrans, CameraViewData_KeJian camViewData)
        {
            m_Model = modelTrans;
            m_anglePosLimit = camViewData.anglePosLimit;
            m_CamViewDatas = camViewData.viewPoints.ToArray();
            m_RealCam = transform.GetChild(0);
            m_Angle = transform.eulerAngles;
            m_EnableCtrl = false;
            // In this scene only the model is placed; the pivot and the camera keep their current
            // setup.
            if (Application.loadedLevelName == "ViewScene_Mobile")
            {
                m_Model.transform.localPosition = m_anglePosLimit.idleViewData.pos.GetVector();
                m_Model.transform.localEulerAngles = m_anglePosLimit.idleViewData.angle.GetVector();

            }
            else
            {
                transform.localEulerAngles = m_anglePosLimit.idleViewData.angle.GetVector();
                m_RealCam.localPosition = new Vector3(0, 0, (float)(m_anglePosLimit.idleViewData.camModelDis));
                m_Model.transform.localPosition = m_anglePosLimit.idleViewData.pos.GetVector();
                // Syncs the offsets with the idle angle so the first rotation continues from it
                // instead of snapping.
                SetOffset();
            }
            m_EnableCtrl = true;
        }
        public void SetPosition(ViewPoint_KeJian data)
        {
            AutoRotate(data.angle.GetVector(), (float)data.camModelDis, data.pos.GetVector(), (float)data.moveTime);
        }

        /// <summary>
        /// Applies the viewpoint at once, without a tween and without touching m_EnableCtrl or the
        /// offsets.
        /// </summary>
        public void SetPosition_TakePic(ViewPoint_KeJian data)
        {
            transform.eulerAngles = data.angle.GetVector();
            m_RealCam.transform.localPosition = new Vector3(0, 0, (float)data.camModelDis);
            m_Model.transform.localPosition = data.pos.GetVector();
        }

        public void Reset()
        {
            SetPosition(m_anglePosLimit.idleViewData);
        }
        void AutoRotate(Vector3 camAngle, float camDis, Vector3 modelTargetPos, float time)
        {
            m_StartRot = transform.localRotation;
            m_EndRot = Quaternion.Euler(camAngle);
            m_EndPos = new Vector3(0, 0, camDis);
            m_StartPos = m_RealCam.localPosition;
            m_StartModelPos = m_Model.localPosition;
            m_EndModelPos = modelTargetPos;
            // Stopping first means a new tween replaces a running one instead of both writing to
            // the transforms.
            iTween.Stop(gameObject);
            // Tweens a value from 0 to 1 over time seconds; each update calls OnChange, the start
            // calls ToggleCtrl(false) and completion calls ToggleCtrl(true).
            iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", time,
                "onupdate", "OnChange", "onupdatetarget", gameObject,
                "onstart", "ToggleCtrl", "onstarttarget", gameObject, "onstartparams", false,
                "oncomplete", "ToggleCtrl", "oncompletetarget", gameObject, "oncompleteparams", true));
        }

        void ToggleCtrl(bool able)
        {
            // Reading the offsets before enabling control lets mouse rotation carry on from the
            // angle the tween ended on.
            SetOffset();
            m_EnableCtrl = able;
        }

        void OnChange(float offSet)
        {
            transform.localRotation = Quaternion.Lerp(m_StartRot, m_EndRot, offSet);
            m_RealCam.localPosition = Vector3.Lerp(m_StartPos, m_EndPos, offSet);
            m_Model.localPosition = Vector3.Lerp(m_StartModelPos, m_EndModelPos, offSet);
        }

        void LateUpdate()
        {
            ViewCtrl(Time.deltaTime);
        }

        public void OnDoubleClickZoom(ViewPoint_KeJian data)
        {
            // Ignored while a tween is running or before Init has finished.
            if (!m_EnableCtrl) return;
            AutoRotate(data.angle.GetVector(), (float)data.camModelDis, data.pos.GetVector(), (float)data.moveTime);
        }

        void ViewCtrl(float delta)
        {
            if (m_EnableCtrl)
            {
                // The else-if chain allows at most one action change per frame, and an action can
                // only start when none is active and the pointer is not over UI.
                if (Input.GetMouseButtonDown(0) && m_MouseAction == null&&!GameManager._Instance.IsOnUI)
                {
                    m_MouseAction = MouseRotate;
                }
                else if (Input.GetMouseButtonUp(0) && m_MouseAction == MouseRotate)
                {
                    m_MouseAction = null;
                }
                else if (Input.GetMouseButtonDown(1) && m_MouseAction == null && !GameManager._Instance.IsOnUI)
                {
                    m_DownScreenPos = Input.mousePosition;
                    m_MouseAction = MouseDrag;
                }
                else if (Input.GetMouseButtonUp(1) && m_MouseAction == MouseDrag)
                {
                    m_MouseAction = null;
                }
                else if (Input.GetAxis("Mouse ScrollWheel") != 0 && m_MouseAction == null && !GameManager._Instance.IsOnUI)
                {
                    m_MouseAction = MouseZoom;
                }
                else if (Input.GetAxis("Mouse ScrollWheel") == 0 && m_MouseAction == MouseZoom)
                {
                    m_MouseAction = null;
                }
                if (m_MouseAction != null)
                {
                    // The handlers read Time.unscaledDeltaTime themselves, so their speed ignores
                    // Time.timeScale.
                    m_MouseAction.Invoke(Time.deltaTime);
                }
            }
            else
            {
                // Clears any action held when control is taken away, so a drag in progress does
                // not resume after a tween.
                if (m_MouseAction != null)
                {
                    m_MouseAction = null;
                }
            }
        }

        void MouseRotate(float delta)
        {
            // With rotSpeed 100, Mouse Y of 1 and 0.02 s unscaled time, pitch drops by 2 degrees.
            m_OffsetX -= Input.GetAxis("Mouse Y") * rotSpeed * Time.unscaledDeltaTime;
            m_OffsetY += Input.GetAxis("Mouse X") * rotSpeed * Time.unscaledDeltaTime;

            // The remainder keeps both values in (-360, 360) with the sign of the input.
            m_OffsetX = m_OffsetX % 360;
            m_OffsetY = m_OffsetY % 360;

            // Only pitch is clamped and yaw wraps freely; the clamp does nothing when angleRange
            // is not set.
            m_OffsetX = m_anglePosLimit.angleRange.GetClampValue(m_OffsetX);
         

            m_Angle.x = m_OffsetX;
            m_Angle.y = m_OffsetY;


            // m_Angle.z keeps the value read in Init, since mouse input never changes it.
            transform.rotation = Quaternion.Euler(m_Angle);
        }

        void MouseDrag(float delta)
        {
            // Mouse movement since the previous frame; m_DownScreenPos is then advanced so the
            // next frame measures only new movement.
            Vector3 deltaMousePos = Input.mousePosition - m_DownScreenPos;
            m_DownScreenPos = Input.mousePosition;
            // Keeps the model's screen depth, so the pan moves it in a plane facing the camera
            // before each axis is clamped by posXRange, posYRange and posZRange.
            Vector3 modelScreenPos = Camera.main.WorldToScreenPoint(m_Model.localPosition);
            Vector3 modelTargetScreenPos = modelScreenPos + deltaMousePos;
            Vector3 worldPos = Camera.main.ScreenToWorldPoint(modelTargetScreenPos);
            worldPos.x = m_anglePosLimit.posXRange.GetClampValue(worldPos.x);
            worldPos.y = m_anglePosLimit.posYRange.GetClampValue(worldPos.y);
            worldPos.z = m_anglePosLimit.posZRange.GetClampValue(worldPos.z);
            m_Model.localPosition = worldPos;
        }

        void MouseZoom(float delta)
        {
            float scroll = Input.GetAxis("Mouse ScrollWheel");
            Vector3 newCamPos = m_RealCam.transform.localPosition;
            // The sign of the scroll decides whether z grows or shrinks; no distance limit is
            // applied.
            newCamPos.z  += (scroll*m_ZoomSpeed*Time.unscaledDeltaTime);
            m_RealCam.localPosition = newCamPos;
        }
        void SetOffset()
        {
            // Euler angles with z at 180 describe the same rotation as (180 - x, y + 180, 0), e.g.
            // (60, 30, 180) gives offsets of 120 and 210.
            if (transform.localEulerAngles.z == 180)
            {
                m_OffsetX = 180 - transform.localEulerAngles.x;
                m_OffsetY = 180 + transform.localEulerAngles.y;
            }
            else
            {
                m_OffsetX = transform.localEulerAngles.x;
                m_OffsetY = transform.localEulerAngles.y;
            }
            // A negative pitch reads as, e.g., 350; the clamp needs it as -10.
            if (m_OffsetX > 180)
            {
                m_OffsetX -= 360;
            }
        }
        /// <summary>
        /// Snapshot of the pivot angle, the model position and the camera distance; moveTime is
        /// left at its default of 0.
        /// </summary>
        public ViewPoint_KeJian CurrentViewPointData { get { return new ViewPoint_KeJian(transform.localEulerAngles, m_Model.transform.localPosition, m_RealCam.transform.localPosition.z); } }

        public void ZoomAction(float offset)
        {
            float camDis = m_RealCam.transform.localPosition.z + offset;
            float time = .2f;// 0.2秒的移动时间
            // Goes through AutoRotate, so control is off during the 0.2 s move while the angle and
            // model position stay as they are.
            AutoRotate(transform.localEulerAngles, camDis, m_Model.localPosition, time);
        }
    }
}
