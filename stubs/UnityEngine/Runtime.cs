// Plain stand-in for the Unity engine (not Unity itself): camera projection, screen, input, time,
// logging, PlayerPrefs (kept in PlayerPrefs.txt in the working folder), Resources (assets the host
// registers by path) and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// The enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get { return Engine.Live<Camera>().Find(c => c.tag == "MainCamera"); }
        }

        /// <summary>
        /// Orthographic projection; z is the distance in front of the camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.InverseTransformPoint(position);
            float height = 2 * orthographicSize, width = height * Screen.width / Screen.height;
            return new Vector3((p.x / width + 0.5f) * Screen.width, (p.y / height + 0.5f) * Screen.height, p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float height = 2 * orthographicSize, width = height * Screen.width / Screen.height;
            var p = new Vector3((position.x / Screen.width - 0.5f) * width, (position.y / Screen.height - 0.5f) * height, position.z);
            return transform.TransformPoint(p);
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    /// <summary>
    /// Set by the host, read by scripts.
    /// </summary>
    public static class Input
    {
        static readonly bool[] _buttons = new bool[3];

        public static Vector3 mousePosition { get; set; }

        public static bool GetMouseButton(int button)
        {
            return _buttons[button];
        }

        public static void SetMouseButton(int button, bool held)
        {
            _buttons[button] = held;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    /// <summary>
    /// Writes to standard error, so that standard output stays the host's own.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    /// <summary>
    /// Values kept from one run to the next in a text file in the working folder, a line each:
    /// type, key and value, split by tabs.
    /// </summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, object> _values;

        static Dictionary<string, object> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, object>();
                    foreach (string line in File.Exists(FileName) ? File.ReadAllLines(FileName) : new string[0])
                    {
                        string[] parts = line.Split('\t', 3);
                        _values[parts[1]] = parts[0] == "float" ? float.Parse(parts[2], CultureInfo.InvariantCulture)
                            : parts[0] == "int" ? int.Parse(parts[2], CultureInfo.InvariantCulture) : (object)parts[2];
                    }
                }
                return _values;
            }
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static void DeleteAll()
        {
            _values = new Dictionary<string, object>();
            Save();
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        static void Save()
        {
            var lines = new List<string>();
            foreach (KeyValuePair<string, object> v in Values)
            {
                string type = v.Value is float ? "float" : v.Value is int ? "int" : "string";
                lines.Add(type + "\t" + v.Key + "\t" + Convert.ToString(v.Value, CultureInfo.InvariantCulture));
            }
            File.WriteAllLines(FileName, lines);
        }
    }

    public static class Resources
    {
        static readonly List<KeyValuePair<string, Object>> _assets = new List<KeyValuePair<string, Object>>();

        /// <summary>
        /// Registers an asset under its path, as a file under a Resources folder would be.
        /// </summary>
        public static void Add(string path, Object asset)
        {
            _assets.Add(new KeyValuePair<string, Object>(path, asset));
        }

        public static T Load<T>(string path) where T : Object
        {
            KeyValuePair<string, Object> found = _assets.FindLast(a => a.Key == path && a.Value is T);
            return (T)found.Value;
        }

        /// <summary>
        /// The assets at the path or in the folder it names.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var found = new List<T>();
            foreach (KeyValuePair<string, Object> a in _assets)
            {
                if ((a.Key == path || a.Key.StartsWith(path + "/")) && a.Value is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        public WaitForSeconds(float seconds)
        {
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }
}
