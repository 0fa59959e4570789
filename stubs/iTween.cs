// Stand-in for the iTween tween plug-in: MoveTo, ScaleTo and ValueTo interpolate over "time"
// (scaled, or unscaled with "ignoretimescale") with the named easing, and send onstart, onupdate
// and oncomplete to their targets; Stop ends a target's tweens without completion. Each tween is
// a component on its object, as in the plug-in.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs each tween as a component on its object: the first Update takes the start values, each
/// frame eases toward the target and sends onupdate, and the last frame sends oncomplete.
/// </summary>
public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only these three ease types exist here, so any other easetype name, such as easeInQuad,
    /// makes Enum.Parse in Launch throw, while the plug-in defines many more.
    /// </summary>
    public enum EaseType { linear, easeInOutQuad, easeOutExpo }

    enum Kind { Move, Scale, Value }

    Hashtable m_Args;
    Kind m_Kind;
    float m_Time, m_Elapsed;
    bool m_Local, m_IgnoreTimeScale, m_Begun, m_Stopped;
    EaseType m_Ease;
    Vector3 m_From, m_To;
    float m_FromValue, m_ToValue;

    /// <summary>Pairs of name and value.</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }

    public static void Stop(GameObject target)
    {
        foreach (iTween t in System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OfType<iTween>(target.m_Components)))
        {
            t.m_Stopped = true;
            Destroy(t);
        }
    }

    /// <summary>
    /// Keys such as delay and speed are ignored here, though the plug-in honours them.
    /// </summary>
    static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        // Names are matched whatever their case, and numbers are taken as floats.
        Hashtable clean = new Hashtable();
        foreach (DictionaryEntry e in args)
            clean[e.Key.ToString().ToLowerInvariant()] = e.Value is int || e.Value is double ? Convert.ToSingle(e.Value) : e.Value;
        iTween t = target.AddComponent<iTween>();
        t.m_Args = clean;
        t.m_Kind = kind;
        t.m_Time = clean.ContainsKey("time") ? (float)clean["time"] : 1f;
        t.m_Local = clean.ContainsKey("islocal") && (bool)clean["islocal"];
        t.m_IgnoreTimeScale = clean.ContainsKey("ignoretimescale") && (bool)clean["ignoretimescale"];
        object ease = clean["easetype"];
        t.m_Ease = ease == null ? EaseType.easeOutExpo : ease is EaseType ? (EaseType)ease : (EaseType)Enum.Parse(typeof(EaseType), ease.ToString());
    }

    /// <summary>Start values are taken when the tween starts, in its first frame.</summary>
    void Begin()
    {
        Transform tr = transform;
        if (m_Kind == Kind.Value)
        {
            m_FromValue = (float)m_Args["from"];
            m_ToValue = (float)m_Args["to"];
            return;
        }
        m_From = m_Kind == Kind.Scale ? tr.localScale : (m_Local ? tr.localPosition : tr.position);
        m_To = m_Args.ContainsKey("scale") ? (Vector3)m_Args["scale"] : m_From;
        if (m_Args.ContainsKey("x")) m_To.x = (float)m_Args["x"];
        if (m_Args.ContainsKey("y")) m_To.y = (float)m_Args["y"];
        if (m_Args.ContainsKey("z")) m_To.z = (float)m_Args["z"];
    }

    void Update()
    {
        if (m_Stopped) return;
        float dt = m_IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!m_Begun)
        {
            m_Begun = true;
            Begin();
            Callback("onstart", m_Args["onstartparams"]);
            if (m_Stopped) return;
        }
        m_Elapsed += dt;
        float p = m_Time <= 0 ? 1f : Mathf.Clamp01(m_Elapsed / m_Time);
        float e = p >= 1f ? 1f : Ease(m_Ease, p);
        if (m_Kind == Kind.Value)
            Callback("onupdate", m_FromValue + (m_ToValue - m_FromValue) * e);
        else
        {
            Vector3 v = m_From + (m_To - m_From) * e;
            if (m_Kind == Kind.Scale) transform.localScale = v;
            else if (m_Local) transform.localPosition = v;
            else transform.position = v;
            Callback("onupdate", null);
        }
        if (p < 1f || m_Stopped) return;
        m_Stopped = true;
        Destroy(this);
        Callback("oncomplete", m_Args["oncompleteparams"]);
    }

    void Callback(string kind, object value)
    {
        string method = m_Args[kind] as string;
        if (method == null) return;
        GameObject target = m_Args[kind + "target"] as GameObject ?? gameObject;
        // Receivers are optional, as with the plug-in.
        Messages.Send(target, method, value, false);
    }

    static float Ease(EaseType ease, float p)
    {
        switch (ease)
        {
            case EaseType.linear: return p;
            case EaseType.easeInOutQuad: return p < 0.5f ? 2 * p * p : -1 + (4 - 2 * p) * p;
            default: return 1 - (float)Math.Pow(2, -10 * p);
        }
    }
}
