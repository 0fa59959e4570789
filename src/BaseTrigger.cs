/*
 * Sets up a clickable trigger zone: Init places the object and adds a disabled trigger
 * BoxCollider, Open enables the collider after a delay, Close cancels that delay and disables it,
 * and a mouse click on the enabled collider runs the stored callback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class BaseTrigger : MonoBehaviour {
    [SerializeField]
    UnityEvent m_ClickEvent;
    [SerializeField]
    float m_OpenTime;

    BoxCollider m_Collider;

    // Use this for initialization
    public void Init(float openTime, Vector3 localPos, Vector3 localScale, Transform parent, UnityAction clickEvent) {
        m_OpenTime = openTime;
        transform.SetParent(parent);
        transform.localPosition = localPos;
        transform.localScale = localScale;
        m_Collider = gameObject.AddComponent<BoxCollider>();
        m_Collider.isTrigger = true;
        // Starts disabled so clicks are ignored until Open's delay passes; Init must run before
        // Open or Close.
        m_Collider.enabled = false;
        m_ClickEvent = new UnityEvent();
        m_ClickEvent.AddListener(clickEvent);
    }

    // Called when trigger open
    public void Open(float overTime = 0) {
        // The delay is openTime minus overTime, floored at 0: openTime 2 with overTime 0.5 waits
        // 1.5 seconds, and overTime 3 gives 0.
        StartCoroutine("OnOpen", Mathf.Clamp(m_OpenTime - overTime, 0, float.PositiveInfinity));
    }
    IEnumerator OnOpen(float time) {
        yield return new WaitForSeconds(time);
        m_Collider.enabled = true;
    }

    // Called when trigger close
    public void Close() {
        // Stopping by the same string name cancels a pending enable, so the collider stays off.
        StopCoroutine("OnOpen");
        m_Collider.enabled = false;
    }

    void OnMouseDown() {
        Debug.Log("Get Click" + gameObject.name);
        if (m_ClickEvent != null)
            m_ClickEvent.Invoke();
    }
}
