// Stand-in for the NGUI plug-in's tweeners: UITweener (Once, Loop or PingPong over its duration)
// and TweenColor, which tweens its renderer's material colour while enabled.
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public Style style = Style.Once;
    public float duration = 1f;
    [NonSerialized] float m_Factor;

    public void ResetToBeginning()
    {
        m_Factor = 0f;
        OnUpdate(0f);
    }

    void Update()
    {
        m_Factor += duration > 0 ? Time.deltaTime / duration : 1f;
        if (style == Style.Once && m_Factor >= 1f)
        {
            OnUpdate(1f);
            enabled = false;
            return;
        }
        OnUpdate(style == Style.PingPong ? Mathf.PingPong(m_Factor, 1f) : Mathf.Repeat(m_Factor, 1f));
    }

    protected abstract void OnUpdate(float factor);
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void OnUpdate(float factor)
    {
        GetComponent<Renderer>().material.color = Color.Lerp(from, to, factor);
    }
}
