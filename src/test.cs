/*
 * Provides a coroutine that waits one second, downloads an asset bundle from path, instantiates
 * its main asset and then unloads the bundle, and a method that forces landscape-left orientation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class test : MonoBehaviour {
    // Use this for initialization
    void Start () {
		
	}

    public IEnumerator LoadModel(string path)
    {
        yield return new WaitForSeconds(1);

        WWW www = new WWW(path);
        yield return www;

        AssetBundle ab = www.assetBundle;
        if (ab == null)
        {
            Debug.LogError("Load Model Error: " + www.error);
            www.Dispose();
            yield break;
        }

        GameObject go = Instantiate(ab.mainAsset) as GameObject;

        yield return new WaitForSeconds(0.01f);

        ab = null;
        // Unload(false) frees the bundle but keeps assets already loaded, so the instantiated
        // object stays intact.
        www.assetBundle.Unload(false);
        www.Dispose();
        www = null;
        System.GC.Collect();
    }

    public void changeOrientation()
    {
        Screen.orientation = ScreenOrientation.LandscapeLeft;
    }

    // Update is called once per frame
    void Update () {
		
	}
}
