// Stand-in for the Unity engine (UnityEngine): WWW (file:// and http(s)://), asset bundles,
// Resources and scenes. A stand-in bundle, Resources asset or scene is one JSON document (see
// README): its assets are game objects with components, clips, animator controllers, textures,
// sprites, audio clips, materials and any ScriptableObject of the program by full type name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    internal sealed class AssetDocument
    {
        internal readonly List<Object> m_Assets = new List<Object>();
        internal Object m_Main;
        readonly List<GameObject> m_Roots = new List<GameObject>();
        readonly List<KeyValuePair<object, JsonElement>> m_Pending = new List<KeyValuePair<object, JsonElement>>();
        bool m_Scene;

        /// <summary>Null when the text is not an asset document.</summary>
        internal static AssetDocument Parse(string text, bool scene)
        {
            JsonDocument json;
            try { json = JsonDocument.Parse(text); }
            catch (JsonException) { return null; }
            JsonElement root = json.RootElement, assets;
            if (root.ValueKind != JsonValueKind.Object || !root.TryGetProperty("assets", out assets)) return null;

            AssetDocument doc = new AssetDocument { m_Scene = scene };
            bool suspended = Engine.s_SuspendWake;
            Engine.s_SuspendWake = true;
            try
            {
                foreach (JsonElement a in assets.EnumerateArray()) doc.Create(a);
                foreach (KeyValuePair<object, JsonElement> p in doc.m_Pending) doc.SetFields(p.Key, p.Value);
            }
            finally { Engine.s_SuspendWake = suspended; }
            if (scene && !suspended)
                foreach (GameObject go in doc.m_Roots) if (go.m_InScene) Engine.WakeTree(go);

            string main = Str(root, "main");
            doc.m_Main = main == null ? doc.m_Assets.FirstOrDefault() : doc.m_Assets.FirstOrDefault(a => a.name == main);
            return doc;
        }

        static string Str(JsonElement e, string key)
        {
            JsonElement v;
            return e.TryGetProperty(key, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
        }

        static float Num(JsonElement e, string key, float fallback)
        {
            JsonElement v;
            return e.TryGetProperty(key, out v) && v.ValueKind == JsonValueKind.Number ? (float)v.GetDouble() : fallback;
        }

        void Create(JsonElement a)
        {
            string type = Str(a, "type") ?? "GameObject";
            Object obj;
            JsonElement v;
            switch (type)
            {
                case "GameObject":
                case "Prefab":
                    // In a scene a GameObject is created in the scene; a Prefab stays an asset.
                    obj = BuildGameObject(a, m_Scene && type == "GameObject", null);
                    m_Roots.Add((GameObject)obj);
                    break;
                case "UnityEngine.AnimationClip":
                    obj = MakeClip(a);
                    break;
                case "UnityEngine.RuntimeAnimatorController":
                    RuntimeAnimatorController ctrl = new RuntimeAnimatorController();
                    if (a.TryGetProperty("clips", out v)) ctrl.m_Clips = v.EnumerateArray().Select(MakeClip).ToArray();
                    obj = ctrl;
                    break;
                case "UnityEngine.Texture2D":
                    obj = new Texture2D((int)Num(a, "width", 4), (int)Num(a, "height", 4));
                    break;
                case "UnityEngine.Sprite":
                    Texture2D tex = new Texture2D((int)Num(a, "width", 4), (int)Num(a, "height", 4));
                    obj = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
                    break;
                case "UnityEngine.AudioClip":
                    obj = new AudioClip { m_Length = Num(a, "length", 0) };
                    break;
                case "UnityEngine.Material":
                    Shader shader = new Shader { name = Str(a, "shader") ?? "Standard" };
                    if (a.TryGetProperty("properties", out v)) shader.m_Properties = v.EnumerateArray().Select(p => p.GetString()).ToList();
                    obj = new Material(shader);
                    break;
                default:
                    Type t = ResolveType(type);
                    obj = typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t) : (Object)Activator.CreateInstance(t, true);
                    break;
            }
            if (!(obj is GameObject))
            {
                obj.name = Str(a, "name") ?? string.Empty;
                if (a.TryGetProperty("fields", out v)) m_Pending.Add(new KeyValuePair<object, JsonElement>(obj, v));
            }
            m_Assets.Add(obj);
        }

        static AnimationClip MakeClip(JsonElement c)
        {
            AnimationClip clip = new AnimationClip { name = Str(c, "name") ?? string.Empty, m_Length = Num(c, "length", 1) };
            JsonElement v;
            clip.m_Loop = c.TryGetProperty("loop", out v) && v.GetBoolean();
            if (c.TryGetProperty("events", out v))
                clip.m_Events = v.EnumerateArray().Select(e => new AnimationEvent
                {
                    time = Num(e, "time", 0),
                    functionName = Str(e, "function"),
                    intParameter = (int)Num(e, "int", 0),
                    floatParameter = Num(e, "float", 0),
                    stringParameter = Str(e, "string"),
                }).OrderBy(e => e.time).ToArray();
            return clip;
        }

        GameObject BuildGameObject(JsonElement e, bool inScene, Transform parent)
        {
            GameObject go = new GameObject(Str(e, "name") ?? "GameObject", inScene);
            JsonElement v;
            if (e.TryGetProperty("tag", out v)) go.tag = v.GetString();
            if (e.TryGetProperty("active", out v)) go.m_ActiveSelf = v.GetBoolean();
            if (parent != null)
            {
                go.transform.m_Parent = parent;
                parent.m_Children.Add(go.transform);
            }
            if (e.TryGetProperty("components", out v))
                foreach (JsonElement c in v.EnumerateArray())
                {
                    Type t = ResolveType(Str(c, "type"));
                    Component comp = t == typeof(Transform) ? go.transform : go.AddComponent(t);
                    JsonElement fields;
                    if (c.TryGetProperty("fields", out fields)) m_Pending.Add(new KeyValuePair<object, JsonElement>(comp, fields));
                }
            if (e.TryGetProperty("position", out v)) go.transform.localPosition = (Vector3)Convert(v, typeof(Vector3));
            if (e.TryGetProperty("euler", out v)) go.transform.localEulerAngles = (Vector3)Convert(v, typeof(Vector3));
            if (e.TryGetProperty("scale", out v)) go.transform.localScale = (Vector3)Convert(v, typeof(Vector3));
            if (e.TryGetProperty("children", out v))
                foreach (JsonElement child in v.EnumerateArray()) BuildGameObject(child, inScene, go.transform);
            return go;
        }

        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Sets fields or properties by name, private [SerializeField] ones too.</summary>
        void SetFields(object target, JsonElement fields)
        {
            foreach (JsonProperty p in fields.EnumerateObject())
            {
                bool set = false;
                for (Type t = target.GetType(); t != null && !set; t = t.BaseType)
                {
                    FieldInfo f = t.GetField(p.Name, Members);
                    if (f != null)
                    {
                        f.SetValue(target, Convert(p.Value, f.FieldType));
                        set = true;
                        continue;
                    }
                    PropertyInfo prop = t.GetProperty(p.Name, Members);
                    if (prop != null && prop.CanWrite)
                    {
                        prop.SetValue(target, Convert(p.Value, prop.PropertyType));
                        set = true;
                    }
                }
                if (!set) throw new InvalidDataException(target.GetType().FullName + " has no field " + p.Name);
            }
        }

        object Convert(JsonElement v, Type t)
        {
            switch (v.ValueKind)
            {
                case JsonValueKind.Null:
                    return null;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return v.GetBoolean();
                case JsonValueKind.Number:
                    if (t.IsEnum) return Enum.ToObject(t, v.GetInt32());
                    if (t == typeof(object)) return v.GetDouble();
                    return System.Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
                case JsonValueKind.String:
                    string s = v.GetString();
                    if (s.StartsWith("@")) return Asset(s.Substring(1), t);
                    if (s.StartsWith("#")) return SceneRef(s.Substring(1), t);
                    if (t.IsEnum) return Enum.Parse(t, s);
                    return s;
                case JsonValueKind.Array:
                    JsonElement[] items = v.EnumerateArray().ToArray();
                    if (items.Length > 0 && items[0].ValueKind == JsonValueKind.Number && (t.IsValueType || t == typeof(AnimationCurve)))
                    {
                        float[] n = items.Select(i => (float)i.GetDouble()).ToArray();
                        if (t == typeof(Vector2)) return new Vector2(n[0], n[1]);
                        if (t == typeof(Vector3)) return new Vector3(n[0], n[1], n[2]);
                        if (t == typeof(Color)) return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f);
                        if (t == typeof(Rect)) return new Rect(n[0], n[1], n[2], n[3]);
                    }
                    if (t == typeof(AnimationCurve))
                        return new AnimationCurve(items.Select(k => new Keyframe((float)k[0].GetDouble(), (float)k[1].GetDouble())).ToArray());
                    if (t.IsArray)
                    {
                        Array arr = Array.CreateInstance(t.GetElementType(), items.Length);
                        for (int i = 0; i < items.Length; i++) arr.SetValue(Convert(items[i], t.GetElementType()), i);
                        return arr;
                    }
                    IList list = (IList)Activator.CreateInstance(t);
                    foreach (JsonElement i in items) list.Add(Convert(i, t.GetGenericArguments()[0]));
                    return list;
                default:
                    object o = t.IsValueType ? Activator.CreateInstance(t) : Activator.CreateInstance(t, true);
                    SetFields(o, v);
                    return o;
            }
        }

        Object Asset(string name, Type t)
        {
            Object found = m_Assets.FirstOrDefault(a => a.name == name && t.IsInstanceOfType(a));
            if (found == null) throw new InvalidDataException("No asset " + name + " of type " + t.Name);
            return found;
        }

        /// <summary>"Root/Child" from a root of the document, or "Root/Child:Type" for a component.</summary>
        object SceneRef(string path, Type t)
        {
            string[] parts = path.Split(':');
            string[] names = parts[0].Split(new[] { '/' }, 2);
            GameObject root = m_Roots.FirstOrDefault(r => r.name == names[0]);
            Transform found = root == null ? null : root.transform.Find(names.Length > 1 ? names[1] : string.Empty);
            if (found == null) throw new InvalidDataException("No object " + parts[0]);
            if (parts.Length > 1) return found.gameObject.GetComponent(ResolveType(parts[1]));
            if (t == typeof(GameObject) || t == typeof(Object) || t == typeof(object)) return found.gameObject;
            Component c = found.gameObject.GetComponent(t);
            if (c == null) throw new InvalidDataException("No " + t.Name + " on " + parts[0]);
            return c;
        }

        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        /// <summary>A type by full name from the engine or the program's assemblies.</summary>
        internal static Type ResolveType(string fullName)
        {
            Type t;
            if (s_Types.TryGetValue(fullName, out t)) return t;
            for (int pass = 0; pass < 2 && t == null; pass++)
            {
                Assembly[] loaded = AppDomain.CurrentDomain.GetAssemblies();
                t = loaded.Select(a => a.GetType(fullName)).FirstOrDefault(x => x != null);
                if (t == null && pass == 0)
                    foreach (Assembly a in loaded)
                        foreach (AssemblyName r in a.GetReferencedAssemblies())
                            try { Assembly.Load(r); } catch (Exception) { }
            }
            if (t == null) throw new InvalidDataException("Unknown type " + fullName);
            s_Types[fullName] = t;
            return t;
        }
    }

    public sealed class AssetBundle : Object
    {
        AssetDocument m_Doc;

        internal static AssetBundle FromBytes(byte[] bytes)
        {
            if (bytes == null) return null;
            AssetDocument doc = AssetDocument.Parse(Encoding.UTF8.GetString(bytes), false);
            return doc == null ? null : new AssetBundle { m_Doc = doc };
        }

        public Object mainAsset { get { return m_Doc.m_Main; } }

        public T LoadAsset<T>(string name) where T : Object
        {
            return (T)m_Doc.m_Assets.FirstOrDefault(a => a.name == name && a is T);
        }

        public Object[] LoadAllAssets(Type type) { return m_Doc.m_Assets.Where(type.IsInstanceOfType).ToArray(); }

        /// <summary>Frees the bundle; the assets loaded from it stay.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            // The argument is ignored, so assets loaded from the bundle survive even with true,
            // whereas Unity's Unload(true) destroys them too.
            m_Destroyed = true;
        }

        public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
        {
            // The bundle is parsed at once and is ready before any yield; in Unity the request
            // completes asynchronously.
            return new AssetBundleCreateRequest { assetBundle = FromBytes(binary) };
        }
    }

    public class AssetBundleCreateRequest : YieldInstruction
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        /// <summary>The main asset of &lt;dataPath&gt;/Resources/&lt;path&gt;.json, or null.</summary>
        public static Object Load(string path)
        {
            Object asset;
            if (s_Loaded.TryGetValue(path, out asset)) return asset;
            string file = Path.Combine(Application.dataPath, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            AssetDocument doc = AssetDocument.Parse(File.ReadAllText(file), false);
            asset = doc == null ? null : doc.m_Main;
            s_Loaded[path] = asset;
            return asset;
        }
    }

    /// <summary>Fetches when made, so it is done when first yielded; the yield waits one frame.</summary>
    public class WWW : IDisposable
    {
        readonly string m_Url;
        byte[] m_Bytes;
        readonly string m_Error;
        AssetBundle m_Bundle;
        bool m_BundleRead;

        public WWW(string url)
        {
            m_Url = url;
            try { m_Bytes = Fetch(url); }
            catch (Exception e) { m_Error = e.Message; }
        }

        static byte[] Fetch(string url)
        {
            if (url.StartsWith("file://")) return File.ReadAllBytes(Uri.UnescapeDataString(url.Substring("file://".Length)));
            if (url.StartsWith("http://") || url.StartsWith("https://"))
                using (HttpClient client = new HttpClient())
                {
                    HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode) throw new IOException((int)response.StatusCode + " " + response.ReasonPhrase);
                    return response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                }
            throw new IOException("Unsupported URL: " + url);
        }

        /// <summary>Null on success, else what went wrong.</summary>
        public string error { get { return m_Error; } }
        public byte[] bytes { get { return m_Bytes; } }

        public string text
        {
            get
            {
                if (m_Bytes == null) return string.Empty;
                string s = Encoding.UTF8.GetString(m_Bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(2, 2);
                // Bytes that are not an image leave a blank 2x2 texture and a warning; Unity
                // instead returns a small question-mark image.
                if (m_Bytes != null && !tex.LoadImage(m_Bytes)) Debug.LogWarning("WWW: not an image: " + m_Url);
                return tex;
            }
        }

        /// <summary>A clip as long as the WAV file, read through NAudio.</summary>
        public AudioClip audioClip
        {
            get
            {
                AudioClip clip = new AudioClip { name = Path.GetFileNameWithoutExtension(m_Url) };
                try
                {
                    // Only the WAV length is read and no samples are loaded. Other formats that
                    // Unity's WWW decodes give a zero-length clip and a warning here.
                    using (NAudio.Wave.WaveFileReader reader = new NAudio.Wave.WaveFileReader(new MemoryStream(m_Bytes)))
                        clip.m_Length = (float)reader.TotalTime.TotalSeconds;
                }
                catch (Exception) { Debug.LogWarning("WWW: not a WAV file: " + m_Url); }
                return clip;
            }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (!m_BundleRead) m_Bundle = AssetBundle.FromBytes(m_Bytes);
                m_BundleRead = true;
                return m_Bundle;
            }
        }

        public void Dispose() { m_Bytes = null; }
    }
}
