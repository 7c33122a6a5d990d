// Stand-in for Unity's engine statics: Time, Input, Screen, Camera, Resources, PlayerPrefs, Debug
// and Application. Input is fed by Stubs.Driver each frame; PlayerPrefs live in one file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Stubs;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_time;

        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static bool s_mouseDown;
        internal static bool s_mouseUp;
        internal static KeyCode s_key;

        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount { get { return 0; } }

        public static Touch GetTouch(int index)
        {
            throw new ArgumentOutOfRangeException("index", "no touch on this device: the mouse stands in");
        }

        public static bool GetKey(KeyCode key) { return s_key == key && key != KeyCode.None; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_mouseUp; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 720 by 1280 pixels, where Unity reports the real screen size; the camera
        /// conversions below use these numbers.
        /// </summary>
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }

    public class Camera : Behaviour
    {
        internal static readonly List<Camera> s_cameras = new List<Camera>();

        public Color backgroundColor;
        public float nearClipPlane = 0.3f;
        public float orthographicSize = 6.4f;

        public Camera()
        {
            s_cameras.Add(this);
        }

        public static Camera main
        {
            // Picks the first camera created whose object is active, ignoring tags and enabled
            // state, where Unity's main is the first enabled camera tagged MainCamera.
            get { return s_cameras.Find(camera => camera != null && camera.gameObject.activeInHierarchy); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // Every camera is treated as orthographic and unrotated, unlike Unity: with size 6.4
            // one pixel spans 6.4*2/1280 = 0.01 world units, and the screen centre (360, 640) maps
            // to the camera's own x and y.
            float unit = orthographicSize * 2 / Screen.height;
            Vector3 center = transform.position;
            return new Vector3(center.x + (position.x - Screen.width / 2f) * unit, center.y + (position.y - Screen.height / 2f) * unit, center.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float unit = orthographicSize * 2 / Screen.height;
            Vector3 center = transform.position;
            return new Vector3((position.x - center.x) / unit + Screen.width / 2f, (position.y - center.y) / unit + Screen.height / 2f, position.z - center.z);
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object prefab;
            if (Driver.s_prefabs.TryGetValue(path, out prefab) && systemTypeInstance.IsInstanceOfType(prefab))
                return prefab;
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
                return null;
            string folder = Path.Combine(Driver.ResourcesRoot, Path.GetDirectoryName(path));
            if (!Directory.Exists(folder))
                return null;
            foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
                return new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(file) };
            return null;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_prefs;

        static Dictionary<string, string> prefs
        {
            get
            {
                if (s_prefs != null)
                    return s_prefs;
                s_prefs = new Dictionary<string, string>();
                if (Driver.PlayerPrefsFile != null && File.Exists(Driver.PlayerPrefsFile))
                {
                    foreach (string line in File.ReadAllLines(Driver.PlayerPrefsFile))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0)
                            s_prefs[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                }
                return s_prefs;
            }
        }

        public static bool HasKey(string key) { return prefs.ContainsKey(key); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string value;
            return prefs.TryGetValue(key, out value) && value.StartsWith("i:") ? int.Parse(value.Substring(2)) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return prefs.TryGetValue(key, out value) && value.StartsWith("s:") ? Encoding.UTF8.GetString(Convert.FromBase64String(value.Substring(2))) : defaultValue;
        }

        public static void SetInt(string key, int value) { prefs[key] = "i:" + value; }

        public static void SetString(string key, string value) { prefs[key] = "s:" + Convert.ToBase64String(Encoding.UTF8.GetBytes(value)); }

        public static void DeleteAll()
        {
            prefs.Clear();
            Save();
        }

        public static void Save()
        {
            if (Driver.PlayerPrefsFile == null)
                return;
            var lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in prefs)
                lines.Add(pair.Key + "\t" + pair.Value);
            File.WriteAllLines(Driver.PlayerPrefsFile, lines);
        }

        internal static void Reload()
        {
            s_prefs = null;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Driver.Write(message == null ? "Null" : message.ToString());
        }
    }

    public static class Application
    {
        /// <summary>
        /// Fixed values: always Android and English, where Unity reports the running device.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Driver.Quit();
        }
    }
}
