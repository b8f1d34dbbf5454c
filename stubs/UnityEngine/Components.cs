// Stand-in for the engine's camera, input, physics raycast, storage, logging and plain data holders
// (sprites, materials, textures, audio). Nothing is drawn or played: they keep the state the scripts
// set. Part of the engine stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// Plain assignable fields with a fixed 1280 by 720 size, unlike Unity, where width and
        /// height are read-only and follow the window or screen.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    /// <summary>An orthographic camera looking down +z.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            // Returns the first enabled camera on an active object, whatever its tag, while
            // Unity's Camera.main looks for a camera tagged "MainCamera".
            get
            {
                foreach (GameObject go in EngineLoop.Objects)
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled && go.activeInHierarchy) return c;
                }
                return null;
            }
        }

        float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            // Camera rotation is ignored here: the view always looks down +z, whereas Unity
            // converts through the camera's full transform.
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), Vector3.forward);
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;
    }

    public static class Physics
    {
        /// <summary>The nearest active box collider under the ray's x, y, in front of its origin.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            float best = float.MaxValue;
            foreach (GameObject go in EngineLoop.Objects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (BoxCollider box in go.GetComponents<BoxCollider>())
                {
                    if (!box.enabled) continue;
                    Vector3 s = go.transform.lossyScale;
                    Vector3 c = go.transform.position + box.center;
                    float hx = Math.Abs(box.size.x * s.x) / 2f, hy = Math.Abs(box.size.y * s.y) / 2f;
                    if (Math.Abs(ray.origin.x - c.x) > hx || Math.Abs(ray.origin.y - c.y) > hy) continue;
                    float d = c.z - ray.origin.z;
                    if (d < 0 || d >= best) continue;
                    best = d;
                    hit = new RaycastHit { collider = box, distance = d, point = new Vector3(ray.origin.x, ray.origin.y, c.z) };
                }
            }
            return hit.collider != null;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    /// <summary>Input set by the host or a test for one frame at a time.</summary>
    public static class Input
    {
        static readonly bool[] _down = new bool[3], _held = new bool[3], _up = new bool[3];
        static readonly List<Touch> _touches = new List<Touch>();

        public static Vector3 mousePosition { get; set; } = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);

        public static Vector2 mouseScrollDelta { get; set; }

        public static int touchCount { get { return _touches.Count; } }

        public static Touch GetTouch(int index) { return _touches[index]; }

        public static bool GetMouseButtonDown(int button) { return _down[button]; }

        public static bool GetMouseButton(int button) { return _held[button]; }

        public static bool GetMouseButtonUp(int button) { return _up[button]; }

        /// <summary>A click: the button goes down in the next frame and up in the one after.</summary>
        public static void Click(int button, Vector3 position)
        {
            mousePosition = position;
            _down[button] = true;
            _held[button] = true;
        }

        internal static void EndFrame()
        {
            for (int i = 0; i < 3; i++)
            {
                _up[i] = _down[i];
                _down[i] = false;
                _held[i] = false;
            }
            _touches.Clear();
            mouseScrollDelta = Vector2.zero;
        }

        internal static void ResetState()
        {
            for (int i = 0; i < 3; i++) _down[i] = _held[i] = _up[i] = false;
            _touches.Clear();
            mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }

        public static void LogException(Exception e)
        {
            EngineLoop.Errors.Add(e);
            Console.WriteLine("EXCEPTION: " + e);
        }

        /// <summary>
        /// Draws nothing here; in Unity it draws a line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    /// <summary>Key-value storage kept in one JSON file, written on every set.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> _values = new Dictionary<string, JsonElement>();
        static string _filePath;

        /// <summary>The file behind the store; setting it loads what the file holds (null: memory only).</summary>
        public static string filePath
        {
            get { return _filePath; }
            set
            {
                _filePath = value;
                _values = new Dictionary<string, JsonElement>();
                if (value != null && File.Exists(value))
                    _values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(value));
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return _values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return _values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return _values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
        }

        public static void SetString(string key, string value) { Set(key, value); }

        public static void SetInt(string key, int value) { Set(key, value); }

        public static void SetFloat(string key, float value) { Set(key, value); }

        static void Set(string key, object value)
        {
            // Every set writes the whole file at once, whereas Unity keeps changes in memory until
            // Save is called or the application quits.
            _values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public static void Save()
        {
            if (_filePath == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_filePath)));
            File.WriteAllText(_filePath, JsonSerializer.Serialize(_values));
        }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public enum TextureFormat { Alpha8, RGB24, RGBA32, ARGB32 }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        /// <summary>
        /// Copies no pixels in this stub, unlike Unity, which reads them from the active render
        /// target.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        public void Apply() { }
    }

    public class RenderTexture : Texture { }

    public class Sprite : Object { }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;

        /// <summary>
        /// Plays nothing; only clip and volume are kept as state.
        /// </summary>
        public void Play() { }
    }

    public class CanvasGroup : Component
    {
        [SerializeField] float _alpha = 1f;

        /// <summary>Kept between 0 and 1, as the engine does.</summary>
        public float alpha { get { return _alpha; } set { _alpha = Mathf.Clamp01(value); } }

        public bool blocksRaycasts = true;
    }

    public class WWWForm
    {
        public readonly Dictionary<string, byte[]> binaryData = new Dictionary<string, byte[]>();

        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { binaryData[fieldName] = contents; }
    }
}
