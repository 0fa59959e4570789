/*
 * Each frame, sets this object's local Euler angles to the main camera's rotation combined with a
 * fixed offset, with roll (z) zeroed, so the object turns with the camera. Awake builds the offset
 * once. m_Axis picks whether local up or local back is rotated onto m_Normal. FORWARD then mirrors
 * that offset.
 */
using UnityEngine;

namespace Common
{
    public class LookToCam : MonoBehaviour
    {
        [SerializeField]
        private DirType m_DirType = DirType.FORWARD;
        enum DirType
        { 
            FORWARD,
            BACKWARD
        }

        [SerializeField]
        private Axis m_Axis;
        enum Axis
        {
            Y,
            Z
        }

        private Transform m_CamTrans;

        private Vector3 m_Normal = Vector3.up;
        private Quaternion m_dir;

        private void Awake()
        {
            

            // Camera.main is read only here, so a camera switched in later is not followed.
            m_CamTrans = Camera.main.transform;
            switch (m_Axis)
            {
                case Axis.Y:
                    m_dir = Quaternion.FromToRotation(Vector3.up, m_Normal);
                    break;
                case Axis.Z:
                    m_dir = Quaternion.FromToRotation(Vector3.back, m_Normal);
                    break;
                default:
                    break;
            }
            // With Axis.Y the offset is identity, because m_Normal is up, so FORWARD turns (0,0,0)
            // into (0,180,0): a half turn about y.
            if (m_DirType == DirType.FORWARD)
            {
                Vector3 rot = m_dir.eulerAngles;
                rot.x *= -1;
                rot.y += 180;
                rot.z *= -1;
                m_dir.eulerAngles = rot;
            }
        }


        private void Update()
        {
            Quaternion rot = m_CamTrans.rotation * m_dir;
            Vector3 eular = rot.eulerAngles;
            // The camera-based rotation is written as local angles. Dropping z keeps the object
            // from rolling with the camera.
            eular.z = 0f;
            transform.localEulerAngles = eular;
        }





    }
}
