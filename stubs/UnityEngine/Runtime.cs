// Stand-in for the Unity engine: Debug, Application, Screen, Input, Camera, Resources, PlayerPrefs
// (in memory) and the Android bridge types (there for the compiler; reached only on Android).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    public enum RuntimePlatform { WindowsEditor, OSXPlayer, WindowsPlayer, LinuxPlayer, IPhonePlayer, Android }

    public static class Application
    {
        public static bool isEditor { get { return false; } }
        /// <summary>
        /// A fixed value in this stub, whatever the host is; Unity reports the platform it actually
        /// runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        /// <summary>Host-only: the URLs opened so far.</summary>
        public static readonly List<string> openedUrls = new List<string>();

        /// <summary>
        /// The URL is only recorded in openedUrls; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { openedUrls.Add(url); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 in this stub; Unity reports the real screen or window size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static Touch[] _touches = new Touch[0];
        static readonly Queue<Vector2> _presses = new Queue<Vector2>();
        static bool _down;

        public static Touch[] touches { get { return _touches; } }
        public static int touchCount { get { return _touches.Length; } }
        public static Vector3 mousePosition { get; set; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && _down; }

        /// <summary>Host-only: a tap at a screen point on the next frame, as a touch in phase Began
        /// and a mouse press; it lasts that frame.</summary>
        public static void Press(Vector2 screenPoint) { _presses.Enqueue(screenPoint); }

        internal static void NextFrame()
        {
            _down = _presses.Count > 0;
            if (_down)
            {
                Vector2 p = _presses.Dequeue();
                mousePosition = p;
                _touches = new[] { new Touch { position = p, phase = TouchPhase.Began } };
            }
            else _touches = new Touch[0];
        }

        internal static void Reset()
        {
            _presses.Clear();
            _touches = new Touch[0];
            _down = false;
            mousePosition = Vector3.zero;
        }
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public CameraClearFlags clearFlags = CameraClearFlags.SolidColor;
        public Color backgroundColor = Color.black;
        public RenderTexture targetTexture;

        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.AllLive())
                {
                    if (!go.CompareTag("MainCamera") || !go.activeInHierarchy) continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }

        /// <summary>
        /// Every camera is treated as orthographic and unrotated, whatever orthographic is set to.
        /// Unity projects through a perspective camera and applies the camera's rotation.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3((w.x - c.x) / UnitsPerPixel + Screen.width / 2f, (w.y - c.y) / UnitsPerPixel + Screen.height / 2f, w.z - c.z);
        }

        /// <summary>Nothing is drawn: the target texture stays a blank image of its size.</summary>
        public void Render() { }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        /// <summary>What the host registered under the path; null when there is none, as in Unity.</summary>
        public static Object Load(string path)
        {
            Object o;
            return _assets.TryGetValue(path, out o) ? o : null;
        }

        /// <summary>Host-only: registers an asset. A GameObject becomes a prefab outside the scene:
        /// it gets no messages until Instantiate copies it.</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go) go._asset = true;
            _assets[path] = asset;
        }

        internal static void Clear() { _assets.Clear(); }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static void SetInt(string key, int value) { _values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return _values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void SetString(string key, string value) { _values[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return _values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return _values.ContainsKey(key); }
        public static void DeleteAll() { _values.Clear(); }
    }

    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { throw new NotSupportedException("Android only"); }
        public T GetStatic<T>(string fieldName) { throw new NotSupportedException("Android only"); }
        public void Call(string methodName, params object[] args) { throw new NotSupportedException("Android only"); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
