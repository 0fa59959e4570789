// Stand-in for the Unity engine (UnityEngine): animator controllers as lists of clips (one state
// per clip, the first the default), the Animator and the legacy Animation. They advance after
// Update by scaled time and send each clip event they cross to their object.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public int intParameter;
        public float floatParameter;
        public string stringParameter;
    }

    public class AnimationClip : Object
    {
        [NonSerialized] internal float m_Length;
        [NonSerialized] internal bool m_Loop;
        [NonSerialized] internal AnimationEvent[] m_Events = new AnimationEvent[0];
        public float length { get { return m_Length; } }
    }

    public class RuntimeAnimatorController : Object
    {
        [NonSerialized] internal AnimationClip[] m_Clips = new AnimationClip[0];

        public AnimationClip[] animationClips { get { return m_Clips; } }

        internal AnimationClip Find(string stateName)
        {
            return Array.Find(m_Clips, c => c.name == stateName);
        }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    public struct AnimatorStateInfo
    {
        public float length { get; internal set; }
        public float normalizedTime { get; internal set; }
    }

    /// <summary>Plays one clip; advancing from one time to another sends the events between.</summary>
    internal sealed class ClipPlayback
    {
        internal AnimationClip m_Clip;
        internal float m_Time;
        bool m_FromStart;
        int m_Version;

        internal void Enter(AnimationClip clip, float time)
        {
            m_Clip = clip;
            m_Time = time;
            m_FromStart = true;
            m_Version++;
        }

        /// <summary>Returns false once a clip that does not loop has reached its end.</summary>
        internal bool Advance(float dt, GameObject receiver)
        {
            if (m_Clip == null || dt <= 0) return true;
            float from = m_Time, to = m_Time + dt, length = m_Clip.m_Length;
            bool inclusive = m_FromStart;
            m_FromStart = false;
            int version = m_Version;
            if (m_Clip.m_Loop && length > 0)
            {
                while (to >= length)
                {
                    m_Time = length;
                    if (!Send(from, length, inclusive, receiver, version)) return true;
                    from = 0;
                    to -= length;
                    inclusive = true;
                }
                m_Time = to;
                Send(from, to, inclusive, receiver, version);
                return true;
            }
            m_Time = Math.Min(to, length);
            Send(from, m_Time, inclusive, receiver, version);
            return to < length;
        }

        bool Send(float from, float to, bool inclusive, GameObject receiver, int version)
        {
            foreach (AnimationEvent e in m_Clip.m_Events)
            {
                if (e.time < from || e.time > to || (!inclusive && e.time == from)) continue;
                Dispatch(e, receiver);
                if (m_Version != version) return false;
            }
            return true;
        }

        /// <summary>The receiver's parameter type picks the int, float or string argument.</summary>
        static void Dispatch(AnimationEvent e, GameObject receiver)
        {
            bool received = false;
            foreach (Component c in receiver.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour)) continue;
                MethodInfo m = null;
                for (Type t = c.GetType(); t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                    foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (candidate.Name == e.functionName && candidate.GetParameters().Length <= 1) { m = candidate; break; }
                if (m == null) continue;
                received = true;
                ParameterInfo[] ps = m.GetParameters();
                object arg = null;
                if (ps.Length == 1)
                {
                    Type p = ps[0].ParameterType;
                    if (p == typeof(int)) arg = e.intParameter;
                    else if (p == typeof(float)) arg = e.floatParameter;
                    else if (p == typeof(string)) arg = e.stringParameter;
                    else if (p == typeof(AnimationEvent)) arg = e;
                }
                Messages.Call(c, m, arg);
            }
            if (!received) Debug.LogError(string.Format("AnimationEvent '{0}' has no receiver!", e.functionName));
        }
    }

    public class Animator : Behaviour, IFrameUpdate
    {
        [SerializeField] RuntimeAnimatorController m_Controller;
        public float speed = 1f;
        [NonSerialized] ClipPlayback m_Playback = new ClipPlayback();

        /// <summary>A new controller starts in its default state, the first clip.</summary>
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set
            {
                m_Controller = value;
                m_Playback.Enter(value != null && value.m_Clips.Length > 0 ? value.m_Clips[0] : null, 0);
            }
        }

        /// <summary>Goes to the state of that name.</summary>
        public void SetTrigger(string name)
        {
            // Here SetTrigger jumps straight to the clip of that name; in Unity it only sets a
            // trigger parameter, and the controller's transitions decide the next state.
            AnimationClip clip = m_Controller != null ? m_Controller.Find(name) : null;
            if (clip == null) Debug.LogWarning("Animator: no state named " + name);
            else m_Playback.Enter(clip, 0);
        }

        /// <summary>
        /// The layer argument is ignored in this stub, which has a single layer.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            AnimationClip clip = m_Controller != null ? m_Controller.Find(stateName) : null;
            if (clip == null) Debug.LogWarning("Animator: no state named " + stateName);
            else m_Playback.Enter(clip, normalizedTime * clip.m_Length);
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            if (m_Playback.m_Clip == null) return new AnimatorClipInfo[0];
            return new[] { new AnimatorClipInfo { clip = m_Playback.m_Clip } };
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimationClip clip = m_Playback.m_Clip;
            if (clip == null) return new AnimatorStateInfo();
            // Here normalizedTime stays between 0 and 1 because looping time wraps; in Unity it
            // keeps growing by one on each loop.
            return new AnimatorStateInfo { length = clip.m_Length, normalizedTime = clip.m_Length > 0 ? m_Playback.m_Time / clip.m_Length : 0 };
        }

        void IFrameUpdate.FrameUpdate()
        {
            m_Playback.Advance(Time.deltaTime * speed, gameObject);
        }
    }

    /// <summary>The legacy animation component: plays its clip once, sending its events.</summary>
    public class Animation : Behaviour, IFrameUpdate
    {
        public AnimationClip clip;
        [NonSerialized] Dictionary<string, AnimationClip> m_Clips = new Dictionary<string, AnimationClip>();
        [NonSerialized] ClipPlayback m_Playback = new ClipPlayback();
        [NonSerialized] bool m_Playing;

        public bool isPlaying { get { return m_Playing; } }

        public void AddClip(AnimationClip clip, string newName) { m_Clips[newName] = clip; }

        public bool Play()
        {
            if (clip == null) return false;
            m_Playback.Enter(clip, 0);
            m_Playing = true;
            return true;
        }

        void IFrameUpdate.FrameUpdate()
        {
            if (m_Playing) m_Playing = m_Playback.Advance(Time.deltaTime, gameObject);
        }
    }
}
