/*
 * Shows the first listed camera's live feed as the main texture of go's material, and stops the
 * feed when this component is destroyed.
 */
using UnityEngine;

public class webCamCtrl : MonoBehaviour {
    public string deviceName;
    private WebCamTexture webCam;
    public GameObject go;
    // Use this for initialization
    void Start () {
        WebCamDevice[] camDevices = WebCamTexture.devices;
        // Needs at least one camera; without one there is nothing to show.
        if (camDevices.Length == 0)
        {
            return;
        }
        deviceName = camDevices[0].name;
        Debug.Log("===deviceName===");

        // 640x480 at 30 fps is only a requested mode; the device may supply the closest one it
        // supports.
        webCam = new WebCamTexture(deviceName, 640, 480, 30);

        go.GetComponent<MeshRenderer>().material.mainTexture = webCam;
        webCam.Play();
    }

    void OnDestroy()
    {
        // webCam stays null when Start found no camera.
        if (webCam != null)
        {
            webCam.Stop();
        }
        Debug.Log("===Stop===");
        deviceName = null;
        webCam = null;
        Debug.Log("===webCam===");
    }
}
