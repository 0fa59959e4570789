// Stand-in for the Unity engine (UnityEngine): the frame loop and the host's surface (not Unity's):
// reset the engine, load a scene document, run frames, tap, point at or press an object, set the
// mouse. Also Time, Debug, Application, Screen and Input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>One frame is this much real time.</summary>
        public const float FrameTime = 1f / 30f;

        static List<GameObject> s_Objects = new List<GameObject>();
        static List<Coroutine> s_Coroutines = new List<Coroutine>();
        static List<KeyValuePair<MonoBehaviour, string>> s_InvokeCalls = new List<KeyValuePair<MonoBehaviour, string>>();
        static List<double> s_InvokeTimes = new List<double>();
        static List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();
        internal static int s_Frame;
        internal static bool s_SuspendWake;
        internal static bool s_PointerOverUI;

        // ------------------------------------------------------------------ host surface

        /// <summary>Destroys every object and resets time and the stand-in's statics.</summary>
        public static void Reset(string dataPath)
        {
            foreach (GameObject go in s_Objects) MarkDestroyed(go);
            s_Objects.Clear();
            s_Coroutines.Clear();
            s_InvokeCalls.Clear();
            s_InvokeTimes.Clear();
            s_Destroys.Clear();
            s_Frame = 0;
            s_SuspendWake = false;
            s_PointerOverUI = false;
            Time.Reset();
            Input.Reset();
            Application.dataPath = dataPath;
            Application.loadedLevelName = string.Empty;
            AudioListener.volume = 1f;
            Screen.orientation = ScreenOrientation.Portrait;
            Resources.s_Loaded.Clear();
            RenderTexture.active = null;
            UnityEngine.EventSystems.EventSystem.current = null;
        }

        /// <summary>Creates the GameObjects of a scene document in the scene and wakes them.</summary>
        public static void LoadScene(string path)
        {
            Application.loadedLevelName = Path.GetFileNameWithoutExtension(path);
            AssetDocument doc = AssetDocument.Parse(File.ReadAllText(path), true);
            // The parsed document is dropped, so this stub creates and wakes no objects and leaves
            // the current ones in place. In Unity, loading a scene replaces the loaded objects
            // with the scene's own.
            if (doc == null) throw new InvalidDataException("Not a scene document: " + path);
        }

        /// <summary>Runs as many frames as fit in <paramref name="seconds"/> of real time.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>
        /// A finger's tap: a UI object gets a pointer click; a 3D object with an enabled collider
        /// gets OnMouseDown and OnMouseUpAsButton.
        /// </summary>
        public static void Click(GameObject go)
        {
            if (Pointer<UnityEngine.EventSystems.IPointerClickHandler>(go, (h, e) => h.OnPointerClick(e))) return;
            s_PointerOverUI = false;
            Collider col = go.GetComponent<Collider>();
            if (go.activeInHierarchy && col != null && col.enabled)
            {
                Messages.Send(go, "OnMouseDown", null, false);
                Messages.Send(go, "OnMouseUpAsButton", null, false);
            }
        }

        /// <summary>The pointer entering (true) or leaving (false) a UI object.</summary>
        public static void Hover(GameObject go, bool enter)
        {
            if (enter) Pointer<UnityEngine.EventSystems.IPointerEnterHandler>(go, (h, e) => h.OnPointerEnter(e));
            else Pointer<UnityEngine.EventSystems.IPointerExitHandler>(go, (h, e) => h.OnPointerExit(e));
        }

        /// <summary>The pointer pressed on a UI object.</summary>
        public static void PointerDown(GameObject go)
        {
            Pointer<UnityEngine.EventSystems.IPointerDownHandler>(go, (h, e) => h.OnPointerDown(e));
        }

        /// <summary>Sends to the first object up from <paramref name="go"/> with a handler, as the event system does.</summary>
        static bool Pointer<T>(GameObject go, Action<T, UnityEngine.EventSystems.PointerEventData> send)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                T[] handlers = t.gameObject.m_Components.OfType<T>().ToArray();
                if (handlers.Length == 0) continue;
                s_PointerOverUI = true;
                // An inactive object, or one whose handlers are all disabled, still ends the
                // search and receives nothing. Unity's ExecuteEvents skips handlers that are not
                // active and enabled and goes on up to the parent.
                if (!t.gameObject.activeInHierarchy) return true;
                UnityEngine.EventSystems.PointerEventData e = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
                foreach (T h in handlers)
                    if (((Behaviour)(object)h).enabled) send(h, e);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The mouse for the next frame: its position, a button pressed or released in that frame
        /// (-1 for none), and the Mouse X, Mouse Y and Mouse ScrollWheel axes, which stay set.
        /// </summary>
        public static void SetMouse(Vector3 position, int buttonDown = -1, int buttonUp = -1, float moveX = 0, float moveY = 0, float scroll = 0)
        {
            Input.s_MousePosition = position;
            if (buttonDown >= 0) Input.s_Down[buttonDown] = true;
            if (buttonUp >= 0) Input.s_Up[buttonUp] = true;
            // In Unity these axes give the movement of one frame and fall back to zero when the
            // mouse stops or the wheel rests. Here each value holds until the next call.
            Input.s_Axes["Mouse X"] = moveX;
            Input.s_Axes["Mouse Y"] = moveY;
            Input.s_Axes["Mouse ScrollWheel"] = scroll;
        }

        /// <summary>
        /// One frame: Start, Update, coroutines and Invoke, animators and audio, LateUpdate,
        /// end-of-frame coroutines, then the destroys of the frame.
        /// </summary>
        public static void Frame()
        {
            s_Frame++;
            Time.Advance(FrameTime);
            List<MonoBehaviour> behaviours = RunningBehaviours();
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.m_Started || !b.IsRunning || !b.enabled) continue;
                b.m_Started = true;
                b.CallMessage("Start");
            }
            foreach (MonoBehaviour b in behaviours)
                if (b.m_Started && b.IsRunning && b.enabled) b.CallMessage("Update");
            ResumeCoroutines(false);
            RunInvokes();
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components.ToArray())
                {
                    IFrameUpdate u = c as IFrameUpdate;
                    if (u != null && !c.m_Destroyed && (!(c is Behaviour) || ((Behaviour)c).enabled)) u.FrameUpdate();
                }
            }
            foreach (MonoBehaviour b in behaviours)
                if (b.m_Started && b.IsRunning && b.enabled) b.CallMessage("LateUpdate");
            ResumeCoroutines(true);
            // Destroys run after the end-of-frame coroutines. In Unity a destroyed object is gone
            // before the frame is rendered, and so before code waiting on WaitForEndOfFrame
            // resumes.
            RunDestroys();
            Input.s_Down = new bool[3];
            Input.s_Up = new bool[3];
        }

        // ------------------------------------------------------------------ registry

        internal static void Register(GameObject go) { s_Objects.Add(go); }

        internal static IEnumerable<GameObject> SceneObjects() { return s_Objects.ToArray(); }

        static List<MonoBehaviour> RunningBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in s_Objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.m_Components)
                        if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
            return list;
        }

        /// <summary>Scripts of the object's tree that are active in the scene.</summary>
        internal static List<MonoBehaviour> ActiveBehaviours(GameObject root)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            if (!root.m_InScene || !root.activeInHierarchy) return list;
            list.AddRange(root.m_Components.OfType<MonoBehaviour>());
            foreach (Transform child in root.transform.m_Children)
                list.AddRange(ActiveBehaviours(child.gameObject));
            return list;
        }

        /// <summary>Awake and OnEnable for the scripts of a new tree, parents first.</summary>
        internal static void WakeTree(GameObject root)
        {
            foreach (MonoBehaviour b in ActiveBehaviours(root)) if (!b.m_Destroyed) b.Wake();
        }

        // ------------------------------------------------------------------ destroy

        internal static void QueueDestroy(Object obj, float delay)
        {
            s_Destroys.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + delay));
        }

        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, double> pair in s_Destroys.ToArray())
            {
                if (pair.Value > Time.s_Time + 1e-6) continue;
                s_Destroys.Remove(pair);
                if (pair.Key) DestroyNow(pair.Key);
            }
        }

        static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                foreach (Transform child in go.transform.m_Children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.m_Components.ToArray()) Dispose(c);
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                s_Objects.Remove(go);
            }
            else if (comp != null)
            {
                Dispose(comp);
                comp.gameObject.m_Components.Remove(comp);
            }
            obj.m_Destroyed = true;
        }

        static void Dispose(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null && b.m_Awoken)
            {
                if (b.enabled && b.IsRunning) b.CallMessage("OnDisable");
                b.CallMessage("OnDestroy");
            }
            c.m_Destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Component c in go.m_Components) c.m_Destroyed = true;
            go.m_Destroyed = true;
        }

        // ------------------------------------------------------------------ coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (!owner.IsRunning)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine, m_Name = name };
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        /// <summary>Runs the coroutine to its next yield and records what it waits for.</summary>
        static void Step(Coroutine c)
        {
            if (c.m_Done) return;
            bool more;
            try { more = c.m_Routine.MoveNext(); }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (c.m_Done) return;
            if (!more)
            {
                Finish(c);
                return;
            }
            object wait = c.m_Routine.Current;
            c.m_Wait = wait;
            c.m_Frame = s_Frame;
            if (wait is WaitForSeconds) c.m_ResumeTime = Time.s_Time + ((WaitForSeconds)wait).m_Seconds;
            else if (wait is IEnumerator) c.m_Wait = wait = StartCoroutine(c.m_Owner, (IEnumerator)wait, null);
            Coroutine inner = wait as Coroutine;
            if (inner != null && !inner.m_Done) inner.m_Waiters.Add(c);
        }

        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            s_Coroutines.Remove(c);
            foreach (Coroutine waiter in c.m_Waiters.ToArray())
                if (!waiter.m_Done && waiter.m_Owner.IsRunning) Step(waiter);
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            // What each waits for is read now, so one that yields again in this pass waits on.
            foreach (KeyValuePair<Coroutine, object> pair in s_Coroutines.Select(c => new KeyValuePair<Coroutine, object>(c, c.m_Wait)).ToArray())
            {
                Coroutine c = pair.Key;
                object wait = pair.Value;
                if (c.m_Done || c.m_Wait != wait) continue;
                if (!c.m_Owner.IsRunning)
                {
                    c.m_Done = true;
                    s_Coroutines.Remove(c);
                    continue;
                }
                if ((wait is WaitForEndOfFrame) != endOfFrame) continue;
                if (endOfFrame) { Step(c); continue; }
                if (c.m_Frame >= s_Frame) continue;
                Coroutine inner = wait as Coroutine;
                if (inner != null && !inner.m_Done) continue;
                if (wait is WaitForSeconds && Time.s_Time + 1e-6 < c.m_ResumeTime) continue;
                Step(c);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Owner != owner || !match(c)) continue;
                c.m_Done = true;
                s_Coroutines.Remove(c);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            s_InvokeCalls.Add(new KeyValuePair<MonoBehaviour, string>(owner, method));
            s_InvokeTimes.Add(Time.s_Time + delay);
        }

        static void RunInvokes()
        {
            for (int i = 0; i < s_InvokeCalls.Count; i++)
            {
                if (s_InvokeTimes[i] > Time.s_Time + 1e-6) continue;
                KeyValuePair<MonoBehaviour, string> call = s_InvokeCalls[i];
                s_InvokeCalls.RemoveAt(i);
                s_InvokeTimes.RemoveAt(i);
                i--;
                if (call.Key) call.Key.CallMessage(call.Value);
            }
        }
    }

    /// <summary>Engine parts advanced once a frame after Update (animators, audio).</summary>
    internal interface IFrameUpdate
    {
        void FrameUpdate();
    }

    public static class Time
    {
        internal static double s_Time, s_Unscaled;
        static float s_TimeScale = 1f;

        internal static void Reset()
        {
            s_Time = 0;
            s_Unscaled = 0;
            s_TimeScale = 1f;
        }

        internal static void Advance(float step)
        {
            s_Time += step * s_TimeScale;
            s_Unscaled += step;
        }

        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value; } }
        /// <summary>
        /// Every frame lasts exactly FrameTime, so deltaTime is a constant scaled by timeScale. In
        /// Unity it is the measured length of the last frame and varies from frame to frame.
        /// </summary>
        public static float deltaTime { get { return Engine.FrameTime * s_TimeScale; } }
        public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
        public static float time { get { return (float)s_Time; } }
        /// <summary>Simulated: the frames run so far, so runs repeat exactly.</summary>
        public static float realtimeSinceStartup { get { return (float)s_Unscaled; } }
    }

    public static class Debug
    {
        static string Text(object message) { return message == null ? "Null" : message.ToString(); }
        public static void Log(object message) { Console.WriteLine(Text(message)); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + Text(message)); }
        public static void LogError(object message) { Console.WriteLine("Error: " + Text(message)); }
    }

    public enum SystemLanguage { ChineseSimplified, English }

    public enum ScreenOrientation { Portrait, LandscapeLeft }

    public static class Application
    {
        /// <summary>Set by the host: the folder whose Resources/ holds the loadable prefabs.</summary>
        public static string dataPath = string.Empty;
        public static string loadedLevelName = string.Empty;
        /// <summary>The machine's language: English, else Chinese.</summary>
        public static SystemLanguage systemLanguage
        {
            // Unity reports the machine's own language, such as German or Japanese, from a much
            // longer enum. This stub has two values and reads every culture that is not English as
            // simplified Chinese.
            get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "en" ? SystemLanguage.English : SystemLanguage.ChineseSimplified; }
        }
        /// <summary>
        /// Only logs the address. Unity opens it with the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
    }

    public static class Screen
    {
        /// <summary>
        /// These sizes are fixed, and setting orientation does not swap them. Unity reports the
        /// real screen or window size, which changes when the screen turns.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static ScreenOrientation orientation { get; set; }
    }

    /// <summary>Mouse state that the host sets with Engine.SetMouse.</summary>
    public static class Input
    {
        internal static Vector3 s_MousePosition;
        internal static bool[] s_Down = new bool[3], s_Up = new bool[3];
        internal static Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        internal static void Reset()
        {
            s_MousePosition = Vector3.zero;
            s_Down = new bool[3];
            s_Up = new bool[3];
            s_Axes.Clear();
        }

        public static Vector3 mousePosition { get { return s_MousePosition; } }
        public static bool GetMouseButtonDown(int button) { return s_Down[button]; }
        public static bool GetMouseButtonUp(int button) { return s_Up[button]; }
        public static float GetAxis(string axisName)
        {
            float v;
            // An axis that was never set reads as 0 here. Unity throws an ArgumentException for an
            // axis name that is not set up in its input settings.
            return s_Axes.TryGetValue(axisName, out v) ? v : 0f;
        }
    }
}
