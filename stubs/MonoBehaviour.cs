// Stand-in for the Unity engine (UnityEngine): scripts, their lifecycle messages, coroutines and
// Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    /// <summary>Resumes once scaled time has moved on by the given seconds.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    /// <summary>Resumes after LateUpdate of the frame.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_Name;
        internal object m_Wait;
        internal int m_Frame;
        internal double m_ResumeTime;
        internal bool m_Done;
        internal List<Coroutine> m_Waiters = new List<Coroutine>();
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken;
        [NonSerialized] internal bool m_Started;

        static readonly Dictionary<string, MethodInfo> s_Messages = new Dictionary<string, MethodInfo>();

        /// <summary>Calls a lifecycle message (no argument), looking through base classes too.</summary>
        internal void CallMessage(string message)
        {
            string key = GetType().FullName + "." + message;
            MethodInfo m;
            if (!s_Messages.TryGetValue(key, out m))
            {
                for (Type t = GetType(); t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                s_Messages[key] = m;
            }
            if (m != null) Messages.Call(this, m, null);
        }

        /// <summary>Awake once, then OnEnable while enabled.</summary>
        internal void Wake()
        {
            if (!m_Awoken)
            {
                m_Awoken = true;
                CallMessage("Awake");
            }
            if (enabled && !m_Destroyed && gameObject.activeInHierarchy) CallMessage("OnEnable");
        }

        internal bool IsRunning { get { return !m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy; } }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        /// <summary>Starts a coroutine method by name, so StopCoroutine can stop it by that name.</summary>
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = Messages.Find(GetType(), methodName, value == null ? null : value.GetType());
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Engine.StartCoroutine(this, (IEnumerator)Messages.Call(this, m, value), methodName);
        }

        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.m_Name == methodName); }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.m_Routine == routine); }

        /// <summary>Calls the method by name after <paramref name="time"/> seconds of scaled time.</summary>
        public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }
    }
}
