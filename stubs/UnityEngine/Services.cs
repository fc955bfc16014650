// Stand-in for the Unity engine: Time, Input, PlayerPrefs, Resources, Application, Debug, Screen,
// LayerMask, SceneManager and the Android bridge classes. The host sets input and reads reports.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        static float _time, _deltaTime;
        internal static bool inFixedStep;
        public static float fixedTime, unscaledTime, unscaledDeltaTime;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        public static int frameCount;
        public static float time { get { return inFixedStep ? fixedTime : _time; } internal set { _time = value; } }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : _deltaTime; } internal set { _deltaTime = value; } }
        internal static void Reset()
        {
            _time = _deltaTime = fixedTime = unscaledTime = unscaledDeltaTime = 0;
            fixedDeltaTime = 0.02f; timeScale = 1f; frameCount = 0;
        }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, RightShift, LeftControl, LeftAlt, Mouse0, Mouse1
    }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
        public float deltaTime;
    }

    /// <summary>Keys, buttons, axes, touches and tilt, all set by the host through the Set* calls.</summary>
    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition, acceleration = new Vector3(0, 0, -1);
        public static Touch[] touches = new Touch[0];
        public static bool multiTouchEnabled = true;
        public static int touchCount { get { return touches.Length; } }

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key)) down.Add(key);
            if (!pressed && held.Remove(key)) up.Add(key);
        }
        public static void SetAxis(string axis, float value) { axes[axis] = value; }
        internal static void EndFrame() { down.Clear(); up.Clear(); }
        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); axes.Clear();
            touches = new Touch[0]; mousePosition = Vector3.zero; acceleration = new Vector3(0, 0, -1);
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        /// <summary>
        /// Any button number but 0 reads the right button here; in Unity, 2 is the middle button.
        /// </summary>
        public static bool GetMouseButton(int b) { return held.Contains(b == 0 ? KeyCode.Mouse0 : KeyCode.Mouse1); }
        public static bool GetMouseButtonDown(int b) { return down.Contains(b == 0 ? KeyCode.Mouse0 : KeyCode.Mouse1); }
        public static bool GetMouseButtonUp(int b) { return up.Contains(b == 0 ? KeyCode.Mouse0 : KeyCode.Mouse1); }
        public static bool GetButton(string name)
        {
            switch (name)
            {
                case "Jump": return GetKey(KeyCode.Space);
                case "Fire1": return GetKey(KeyCode.LeftControl) || GetMouseButton(0);
                case "Fire2": return GetKey(KeyCode.LeftAlt) || GetMouseButton(1);
            }
            // An unknown button name gives false in this stub, unlike Unity, which throws for a
            // button not set up.
            return false;
        }
        public static float GetAxisRaw(string name)
        {
            float v;
            if (axes.TryGetValue(name, out v) && v != 0) return v;
            if (name == "Horizontal") return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1 : 0);
            if (name == "Vertical") return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1 : 0) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1 : 0);
            // An unknown axis gives 0 here, unlike Unity, which throws for an axis not set up.
            return 0;
        }
    }

    /// <summary>A key-value store saved to a text file; tests point `path` at a temporary file.</summary>
    public static class PlayerPrefs
    {
        public static string path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "moo", "playerprefs.txt");
        static Dictionary<string, string> values;
        static string loadedFrom;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != path)
                {
                    values = new Dictionary<string, string>();
                    loadedFrom = path;
                    if (File.Exists(path))
                        foreach (string line in File.ReadAllLines(path))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                }
                return values;
            }
        }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            string s; int v;
            return Values.TryGetValue(key, out s) && int.TryParse(s, out v) ? v : defaultValue;
        }
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string s; float v;
            return Values.TryGetValue(key, out s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
        public static void DeleteAll() { Values.Clear(); }
        public static void Save()
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path)));
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in Values) lines.Add(kv.Key + "\t" + kv.Value);
            File.WriteAllLines(path, lines);
        }
    }

    /// <summary>Prefabs the host registered by name; null for an unknown name.</summary>
    public static class Resources
    {
        internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static void Register(string name, Object asset) { assets[name] = asset; }
        public static Object Load(string name)
        {
            Object o;
            return assets.TryGetValue(name, out o) ? o : null;
        }
        public static Object Load(string name, Type type)
        {
            Object o = Load(name);
            return o != null && type.IsInstanceOfType(o) ? o : null;
        }
        public static T Load<T>(string name) where T : Object { return Load(name, typeof(T)) as T; }
        /// <summary>
        /// An empty body here; Unity unloads the assets that nothing references.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public enum RuntimePlatform { Android, IPhonePlayer, WindowsEditor, OSXEditor }

    public static class Application
    {
        /// <summary>Where OpenURL, Quit, sounds and Android calls are reported; the host prints them.</summary>
        public static Action<string> report = s => Console.WriteLine("> " + s);
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static bool isPlaying = true;
        /// <summary>
        /// OpenURL and Quit only report here; Unity opens the URL and quits the player.
        /// </summary>
        public static void OpenURL(string url) { report("OpenURL " + url); }
        public static void Quit() { report("Quit"); }
    }

    public static class Debug
    {
        /// <summary>Where logs go; tests can silence it.</summary>
        public static Action<string> output = Console.WriteLine;
        public static void Log(object message) { output(message == null ? "Null" : message.ToString()); }
        /// <summary>
        /// The context is ignored here; Unity uses it to point at the object in the editor.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        /// <summary>
        /// Errors go out as plain logs with an "Error: " prefix, not as Unity's error log type.
        /// </summary>
        public static void LogError(object message) { Log("Error: " + message); }
    }

    public static class Screen
    {
        public static int width = 800, height = 480;
        public static int sleepTimeout;
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "", "", "ground_terrain", "", "based", "Jeep", "Terrain" };
        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
        public static int NameToLayer(string name) { return name == "" ? -1 : Array.IndexOf(names, name); }
    }

    /// <summary>The app's Android activity: a call is reported and does nothing else.</summary>
    public class AndroidJavaObject : IDisposable
    {
        protected string className;
        public AndroidJavaObject(string className) { this.className = className; }
        /// <summary>
        /// Only the call is reported; the method is not invoked and the arguments are ignored.
        /// </summary>
        public void Call(string method, params object[] args) { Application.report("Android " + className + "." + method); }
        /// <summary>
        /// Returns a new object named after the field rather than reading a Java static field.
        /// </summary>
        public T GetStatic<T>(string field) { return (T)(object)new AndroidJavaObject(className + "." + field); }
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Both overloads only report the load; no scene is loaded, unlike Unity.
        /// </summary>
        public static void LoadScene(int index) { Application.report("LoadScene " + index); }
        public static void LoadScene(string name) { Application.report("LoadScene " + name); }
    }
}
