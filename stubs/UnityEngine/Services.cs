// Stands in for Unity's static services: time, input, logging, the application, player
// preferences, resources, JSON and the cursor. The start, host/, sets the input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Plain fields that nothing in this stub advances, unlike Unity, which updates time and
        /// deltaTime every frame; deltaTime starts at a fixed sixtieth of a second.
        /// </summary>
        public static float time;
        public static float deltaTime = 1 / 60f;
    }

    public enum KeyCode
    {
        None, Delete, Escape, LeftShift, A, D, E, P, Q, S, W
    }

    public struct Touch
    {
        public int fingerId;
    }

    public static class Input
    {
        static Vector3 mouse, lastMouse;
        static HashSet<int> buttons = new HashSet<int>(), lastButtons = new HashSet<int>();
        static HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
        static float scroll;

        public static Vector3 mousePosition { get { return mouse; } }
        public static Vector2 mouseScrollDelta { get { return new Vector2(0, scroll); } }

        // No touch screen here.
        public static Touch[] touches { get { return new Touch[0]; } }

        public static bool GetMouseButton(int button) { return buttons.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return buttons.Contains(button) && !lastButtons.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return !buttons.Contains(button) && lastButtons.Contains(button); }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !lastKeys.Contains(key); }

        // The pointer's move in this frame, times the default axis sensitivity of 0.1.
        public static float GetAxis(string axisName)
        {
            return axisName == "Mouse X" ? (mouse.x - lastMouse.x) * 0.1f : axisName == "Mouse Y" ? (mouse.y - lastMouse.y) * 0.1f : 0;
        }

        public static void SetMouse(float x, float y) { mouse = new Vector3(x, y, 0); }
        public static void SetButton(int button, bool down) { if (down) buttons.Add(button); else buttons.Remove(button); }
        public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
        public static void SetScroll(float dy) { scroll = dy; }

        internal static void NextFrame()
        {
            lastMouse = mouse;
            lastButtons = new HashSet<int>(buttons);
            lastKeys = new HashSet<KeyCode>(keys);
            scroll = 0;
        }

        internal static void Clear()
        {
            buttons.Clear();
            keys.Clear();
            NextFrame();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            // Writes to standard output, where Unity writes to its Console and log file.
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        public static bool isQuitRequested;

        // The folder that PERSISTENT_DATA_PATH names, so a run can start from a fresh one.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                path = string.IsNullOrEmpty(path) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Dominoes") : path;
                Directory.CreateDirectory(path);
                return path;
            }
        }

        // No browser here: the address is printed.
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            // Only sets the flag for callers to read, where a Unity player ends the application
            // (and ignores the call in the editor).
            isQuitRequested = true;
        }
    }

    // Kept in PlayerPrefs.txt in persistentDataPath. Unity writes them on Save and at quit; here
    // every change is written at once, which a later start can't tell apart.
    public static class PlayerPrefs
    {
        static string file;
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values()
        {
            string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
            if (path != file)
            {
                file = path;
                values = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
            }
            return values;
        }

        static string Get(string key)
        {
            return Values().TryGetValue(key, out string value) ? value : null;
        }

        static void Set(string key, string value)
        {
            Values()[key] = value;
            Save();
        }

        public static float GetFloat(string key, float defaultValue) { string v = Get("f " + key); return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }
        public static int GetInt(string key, int defaultValue) { string v = Get("i " + key); return v == null ? defaultValue : int.Parse(v); }
        public static string GetString(string key, string defaultValue) { return Get("s " + key) ?? defaultValue; }
        public static void SetFloat(string key, float value) { Set("f " + key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
        public static void SetInt(string key, int value) { Set("i " + key, value.ToString()); }
        public static void SetString(string key, string value) { Set("s " + key, value); }

        public static void Save()
        {
            File.WriteAllLines(file, Values().Select(p => p.Key + "\t" + p.Value));
        }
    }

    public static class Resources
    {
        static Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return assets.TryGetValue(path, out Object asset) ? asset as T : null;
        }

        /// <summary>
        /// Registers a prefab under its Resources path; it leaves the scene, as an asset is no part of it.
        /// </summary>
        public static void Add(string path, GameObject prefab)
        {
            Player.roots.Remove(prefab);
            assets[path] = prefab;
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
        }
    }

    public enum CursorLockMode
    {
        None, Locked, Confined
    }

    public static class Cursor
    {
        /// <summary>
        /// Plain values with no effect on any pointer, unlike Unity, where setting them locks or
        /// hides the system cursor.
        /// </summary>
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public class WWWForm
    {
        internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }
}
