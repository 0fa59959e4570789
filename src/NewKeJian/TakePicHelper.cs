/*
 * Takes a thumbnail of a view. It remembers the camera rig's current rotation, the actor position
 * and the zoom distance, then moves the rig to the requested view. It renders the main camera once
 * into a render texture one third of the screen size, copies that into a new RGB texture and then
 * moves the rig back to the remembered pose.
 */
using UnityEngine;
using UnityEngine.UI;
using NewKeJian.Manager;
using NewKeJian.Data;
using NewKeJian;
namespace NewKeJian
{
    public static class TakePicHelper
    {
        public static Image m_Img;

        public static Texture2D TakePic(NewKeJian.Data.ViewPoint_KeJian data)
        {
            //StartTakePic
            ViewPoint_KeJian curP = new ViewPoint_KeJian(
            Camera.main.transform.parent.localEulerAngles,
            GameManager._Instance.Actor.transform.position,
            Camera.main.transform.localPosition.z,
            0);
            CamRot rot = Camera.main.transform.parent.GetComponent<CamRot>();
            rot.SetPosition_TakePic(data);
            Camera camera = Camera.main;

            RenderTexture rt = new RenderTexture(Camera.main.pixelWidth / 3, Camera.main.pixelHeight / 3, 32);
            camera.targetTexture = rt;
            camera.Render();

            // The returned texture belongs to the caller, who has to destroy it.
            Texture2D t = new Texture2D(rt.width, rt.height, TextureFormat.RGB24, false);
            // ReadPixels reads from the active render texture, so that must be set first. Apply
            // then uploads the copied pixels.
            RenderTexture.active = rt;
            t.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
            t.Apply();

            camera.targetTexture = null;
            // The render texture is only needed for this one picture.
            RenderTexture.active = null;
            Object.Destroy(rt);
            // The rig goes back to where it was, so taking a picture leaves the user's view
            // unchanged.
            rot.SetPosition_TakePic(curP);
            return t;
        }
        public static void OnLeaveBtn()
        {
            // m_Img has to be assigned before this runs.
            m_Img.enabled = false;
        }

    }
}
