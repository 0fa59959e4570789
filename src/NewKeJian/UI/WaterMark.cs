/*
 * Shows or hides the Image on its object; Awake turns it on and stores this component in the
 * static _Instance so other code can reach the last one awakened.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NewKeJian.UI
{
    public class WaterMark : MonoBehaviour
    {
        public static WaterMark _Instance;
        private void Awake()
        {
            GetComponent<Image>().enabled = true;
            _Instance = this;
        }
        public void Show(bool b)
        {
            GetComponent<Image>().enabled = b;
        }

    }
}
