// Stand-in for the Unity engine (UnityEngine): textures (PNG/JPG through StbImageSharp and
// StbImageWriteSharp), sprites, materials, renderers, colliders, the camera's projection, particle
// and web camera state, and audio sources that play by the clock. It is no renderer: GL, GUI and
// Camera.Render draw nothing.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture : Object
    {
        [NonSerialized] internal int m_Width, m_Height;
        public int width { get { return m_Width; } }
        public int height { get { return m_Height; } }
    }

    /// <summary>Pixels are kept as RGBA bytes, bottom row first as in Unity.</summary>
    public class Texture2D : Texture
    {
        [NonSerialized] internal byte[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_Width = width;
            m_Height = height;
            // Format and mipmap are ignored, so every texture holds four bytes a pixel, while
            // Unity keeps RGB24 at three.
            m_Pixels = new byte[width * height * 4];
        }

        /// <summary>Takes the size and pixels of a PNG or JPG; false when the bytes are not one.</summary>
        public bool LoadImage(byte[] data)
        {
            StbImageSharp.ImageResult image;
            try { image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            m_Width = image.Width;
            m_Height = image.Height;
            m_Pixels = new byte[image.Data.Length];
            int row = m_Width * 4;
            for (int y = 0; y < m_Height; y++)
                Array.Copy(image.Data, (m_Height - 1 - y) * row, m_Pixels, y * row, row);
            return true;
        }

        public byte[] EncodeToPNG()
        {
            byte[] top = new byte[m_Pixels.Length];
            int row = m_Width * 4;
            for (int y = 0; y < m_Height; y++)
                Array.Copy(m_Pixels, (m_Height - 1 - y) * row, top, y * row, row);
            using (MemoryStream stream = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(top, m_Width, m_Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }

        /// <summary>Copies from RenderTexture.active into this texture at (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            // Unity reads the screen when no render texture is active, but this stub copies
            // nothing then.
            if (rt == null) return;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
                    if (sx >= rt.width || sy >= rt.height || dx >= m_Width || dy >= m_Height) continue;
                    Array.Copy(rt.m_Pixels, (sy * rt.width + sx) * 4, m_Pixels, (dy * m_Width + dx) * 4, 4);
                }
        }

        /// <summary>
        /// Unity uploads the pixels to the GPU here. This stub keeps its only copy in m_Pixels, so
        /// the method does nothing.
        /// </summary>
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        [NonSerialized] internal byte[] m_Pixels;

        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new byte[width * height * 4];
        }
    }

    public class Sprite : Object
    {
        [NonSerialized] Texture2D m_Texture;
        [NonSerialized] Rect m_Rect;

        public Texture2D texture { get { return m_Texture; } }
        public Rect rect { get { return m_Rect; } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot argument is dropped here, while Unity's sprite keeps it.
            return new Sprite { m_Texture = texture, m_Rect = rect, name = texture.name };
        }
    }

    /// <summary>A shader is its name and the property names it declares.</summary>
    public class Shader : Object
    {
        [NonSerialized] internal List<string> m_Properties = new List<string>();
    }

    public class Material : Object
    {
        [NonSerialized] Dictionary<string, object> m_Values = new Dictionary<string, object>();
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_Values = new Dictionary<string, object>(source.m_Values);
        }

        public Color color
        {
            get { object v; return m_Values.TryGetValue("_Color", out v) ? (Color)v : Color.white; }
            set { m_Values["_Color"] = value; }
        }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public bool HasProperty(string propertyName) { return shader != null && shader.m_Properties.Contains(propertyName); }

        public Texture GetTexture(string propertyName)
        {
            object v;
            return m_Values.TryGetValue(propertyName, out v) ? (Texture)v : null;
        }
        public void SetTexture(string propertyName, Texture value) { m_Values[propertyName] = value; }

        public float GetFloat(string propertyName)
        {
            object v;
            return m_Values.TryGetValue(propertyName, out v) ? (float)v : 0f;
        }
        public void SetFloat(string propertyName, float value) { m_Values[propertyName] = value; }

        /// <summary>
        /// This always returns true and binds nothing, while Unity returns false when the pass
        /// cannot be used.
        /// </summary>
        public bool SetPass(int pass) { return true; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] Material m_Material;
        [NonSerialized] bool m_Instanced;

        /// <summary>The renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!m_Instanced && m_Material != null) m_Material = new Material(m_Material);
                m_Instanced = true;
                return m_Material;
            }
            set { m_Material = value; m_Instanced = true; }
        }

        public Material sharedMaterial { get { return m_Material; } set { m_Material = value; m_Instanced = false; } }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[0];

        public void SetVertexCount(int count) { Array.Resize(ref m_Positions, count); }
        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider { }

    public class ParticleSystem : Component
    {
        [NonSerialized] bool m_Playing;
        public bool isPlaying { get { return m_Playing; } }
        public void Play() { m_Playing = true; }
        public void Stop() { m_Playing = false; }
    }

    /// <summary>A perspective camera; Render draws nothing.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public RenderTexture targetTexture;

        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.SceneObjects())
                    if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() != null) return go.GetComponent<Camera>();
                return null;
            }
        }

        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        float TanHalfFov { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
        float Aspect { get { return (float)pixelWidth / pixelHeight; } }

        /// <summary>Pixels from the bottom left; z is the depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float sx = local.x / (local.z * TanHalfFov * Aspect);
            float sy = local.y / (local.z * TanHalfFov);
            return new Vector3((sx + 1) / 2 * pixelWidth, (sy + 1) / 2 * pixelHeight, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float sx = position.x / pixelWidth * 2 - 1, sy = position.y / pixelHeight * 2 - 1, z = position.z;
            Vector3 local = new Vector3(sx * z * TanHalfFov * Aspect, sy * z * TanHalfFov, z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 s = WorldToScreenPoint(position);
            return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
        }

        public void Render() { }
    }

    public static class GL
    {
        public const int QUADS = 7;
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Vertex(Vector3 v) { }
        public static void TexCoord(Vector3 v) { }
    }

    public static class GUI
    {
        public static int depth { get; set; }
    }

    public struct WebCamDevice
    {
        public string name { get; internal set; }
    }

    /// <summary>The machine has one stand-in camera; playing it changes no pixels.</summary>
    public class WebCamTexture : Texture
    {
        [NonSerialized] bool m_Playing;

        public static WebCamDevice[] devices { get { return new[] { new WebCamDevice { name = "StandInCamera" } }; } }

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            // Unity reports a small placeholder size until the device sends its first frame. This
            // stub gives the requested size at once and ignores the device name and frame rate.
            m_Width = requestedWidth;
            m_Height = requestedHeight;
        }

        public bool isPlaying { get { return m_Playing; } }
        public void Play() { m_Playing = true; }
        public void Stop() { m_Playing = false; }
    }

    public class AudioClip : Object
    {
        [NonSerialized] internal float m_Length;
        public float length { get { return m_Length; } }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    /// <summary>Plays by the clock (real time times pitch) and stops at the clip's end unless looping.</summary>
    public class AudioSource : Behaviour, IFrameUpdate
    {
        public AudioClip clip;
        public bool mute;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;
        [NonSerialized] bool m_Playing, m_Paused;
        [NonSerialized] float m_Time, m_Delay;

        public float time { get { return m_Time; } set { m_Time = value; } }
        public bool isPlaying { get { return m_Playing && !m_Paused; } }

        public void Play() { PlayDelayed(0); }

        public void PlayDelayed(float delay)
        {
            if (clip == null) return;
            m_Playing = true;
            m_Paused = false;
            m_Time = 0;
            m_Delay = delay;
        }

        public void Pause() { m_Paused = true; }
        public void UnPause() { m_Paused = false; }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_Time = 0;
        }

        void IFrameUpdate.FrameUpdate()
        {
            if (!m_Playing || m_Paused || clip == null) return;
            float dt = Time.unscaledDeltaTime;
            if (m_Delay > 0)
            {
                m_Delay -= dt;
                if (m_Delay > 0) return;
                dt = -m_Delay;
                m_Delay = 0;
            }
            m_Time += dt * pitch;
            if (m_Time < clip.length) return;
            if (loop && clip.length > 0) m_Time %= clip.length;
            else Stop();
        }
    }
}
