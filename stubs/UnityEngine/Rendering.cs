// Stand-in for the Unity engine: cameras, renderers, immediate-mode GUI, animation and sound, plain.
// Nothing is drawn or played: what would be shown is kept for Engine.Describe, what sounds is printed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Cameras here are fixed orthographic views that ignore rotation, and renderers, meshes and
    /// OnGUI calls add text lines instead of pixels, unlike Unity.
    /// </summary>
    public enum CameraClearFlags { Color = 2, SolidColor = 2 }

    /// <summary>An orthographic camera looking down +z; rect is the normalised part of the screen it fills.</summary>
    public class Camera : Behaviour, IShown
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor;
        public CameraClearFlags clearFlags;
        public float orthographicSize = 5;
        public bool isOrthoGraphic = true;

        public static Camera main
        {
            get { return allCameras.FirstOrDefault(c => c.tag == "MainCamera"); }
        }

        public static Camera[] allCameras
        {
            get { return Engine.AllComponents().OfType<Camera>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToArray(); }
        }

        public int pixelWidth { get { return (int)(rect.width * Screen.width); } }
        public int pixelHeight { get { return (int)(rect.height * Screen.height); } }
        public float aspect { get { return pixelHeight == 0 ? 1 : (float)pixelWidth / pixelHeight; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float vx = (p.x - rect.x * Screen.width) / pixelWidth, vy = (p.y - rect.y * Screen.height) / pixelHeight;
            return new Vector3(c.x + (vx * 2 - 1) * orthographicSize * aspect, c.y + (vy * 2 - 1) * orthographicSize, c.z + p.z);
        }

        string IShown.Show()
        {
            return enabled ? "camera " + name + " rect " + rect.x.ToString("F3") + " " + rect.y.ToString("F3") + " " + rect.width.ToString("F3") + " " + rect.height.ToString("F3") : null;
        }

        /// <summary>
        /// The ray always points along +z from the camera's own depth, whatever the camera's
        /// rotation, unlike Unity, which uses the camera's forward direction.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), new Vector3(0, 0, 1)); }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            float vx = ((w.x - c.x) / (orthographicSize * aspect) + 1) / 2, vy = ((w.y - c.y) / orthographicSize + 1) / 2;
            return new Vector3(rect.x * Screen.width + vx * pixelWidth, rect.y * Screen.height + vy * pixelHeight, w.z - c.z);
        }
    }

    public class Renderer : Component, IShown
    {
        public bool enabled = true;
        public Material material;

        string IShown.Show()
        {
            Camera cam = Camera.main;
            if (!enabled || cam == null)
                return null;
            Vector3 p = cam.WorldToScreenPoint(transform.position);
            if (p.x < 0 || p.y < 0 || p.x > Screen.width || p.y > Screen.height)
                return null;
            return "object " + name + " at " + (int)p.x + " " + (int)p.y;
        }
    }

    public class Material
    {
        public string name;
        public Color color = Color.white;
        public Vector2 mainTextureOffset;
        public Material(string name) { this.name = name; }
        public Material(Material source) { name = source.name; color = source.color; mainTextureOffset = source.mainTextureOffset; }
    }

    public class Mesh
    {
        Vector3[] _vertices = new Vector3[0], _normals = new Vector3[0];
        Vector2[] _uv = new Vector2[0];
        int[] _triangles = new int[0];
        public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = (Vector3[])value.Clone(); } }
        public Vector3[] normals { get { return (Vector3[])_normals.Clone(); } set { _normals = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])_uv.Clone(); } set { _uv = (Vector2[])value.Clone(); } }
        public int[] triangles { get { return (int[])_triangles.Clone(); } set { _triangles = (int[])value.Clone(); } }
    }

    public static class Graphics
    {
        /// <summary>Kept for Engine.Describe: the mesh's start, its far end and the material's alpha.</summary>
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer)
        {
            // Only vertex 1's y and the rotation's z angle are used, to record a line; Unity draws
            // the whole mesh, and the layer is ignored here.
            Vector3[] v = mesh.vertices;
            double a = rotation.eulerAngles.z / Mathf.Rad2Deg;
            float length = v.Length > 1 ? v[1].y : 0;
            var end = new Vector2(position.x - length * (float)Math.Sin(a), position.y + length * (float)Math.Cos(a));
            GUI.drawn.Add("mesh line from " + (Vector2)position + " to " + end + " alpha " + (material == null ? 1 : material.color.a).ToString("F2"));
        }
    }

    public class Texture2D
    {
        readonly Color[] pixels;
        readonly int width;
        public Texture2D(int width, int height) { this.width = width; pixels = new Color[width * height]; }
        public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
        /// <summary>
        /// Does nothing here; in Unity Apply uploads the set pixels to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public enum TextAnchor { MiddleCenter }

    public enum FontStyle { Normal, Bold }

    public class GUIStyleState
    {
        public Color textColor;
        public Texture2D background;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState(), active = new GUIStyleState(), hover = new GUIStyleState();
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public RectOffset padding = new RectOffset(0, 0, 0, 0);
        public bool wordWrap;
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle(), box = new GUIStyle(), button = new GUIStyle();
    }

    public class GUIContent
    {
        public string text = string.Empty;
        public static GUIContent none { get { return new GUIContent(); } }
    }

    /// <summary>What OnGUI draws is kept, with each rect's centre in screen (tap) coordinates.</summary>
    public static class GUI
    {
        internal static readonly List<string> drawn = new List<string>();
        public static GUISkin skin = new GUISkin();

        static void Draw(string kind, Rect r, string text)
        {
            drawn.Add("gui " + kind + " \"" + text + "\" " + r + " at " + (int)r.center.x + " " + (int)(Screen.height - r.center.y));
        }

        public static void Box(Rect position, GUIContent content, GUIStyle style) { Draw("box", position, content.text); }
        public static void Box(Rect position, string text, GUIStyle style) { Draw("box", position, text); }
        public static void Label(Rect position, string text, GUIStyle style) { Draw("label", position, text); }

        /// <summary>True on the frame a press lands inside the rect; the press then holds the hot control.</summary>
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Draw("button", position, text);
            Vector3 m = Input.mousePosition;
            // True on the press itself, unlike Unity, whose GUI.Button reports the click when the
            // mouse is released.
            if (Input.pressedThisFrame && GUIUtility.hotControl == 0 && position.Contains(new Vector2(m.x, Screen.height - m.y)))
            {
                GUIUtility.hotControl = 1;
                return true;
            }
            return false;
        }
    }

    public class GUIText : Behaviour
    {
        public string text;
        public Material material = new Material("GUIText");
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Empty here, unlike Unity, where the trigger parameter is set on the animator.
        /// </summary>
        public void SetTrigger(string name) { }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    /// <summary>Prints what would sound.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, playOnAwake = true;
        public float volume = 1;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("music: " + clip.name + " playing");
        }

        public void Pause()
        {
            isPlaying = false;
            Console.WriteLine("music: " + clip.name + " paused");
        }

        public void PlayOneShot(AudioClip sound, float volumeScale)
        {
            // Only the given scale is printed; Unity also scales the shot by the source's volume.
            Console.WriteLine("sound: " + sound.name + " at volume " + volumeScale.ToString("F2"));
        }
    }
}
