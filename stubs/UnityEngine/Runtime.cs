// Stand-in for UnityEngine's runtime services (Time, Application, Debug, PlayerPrefs, Input, Screen,
// the Android bridge): a plain re-implementation for running the game off the engine. PlayerPrefs
// is a real file under Application.persistentDataPath; Input reads what the host sets.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }
        public static bool isPlaying { get { return true; } }

        public static string persistentDataPath
        {
            get { return Directory.CreateDirectory(Host.DataPath).FullName; }
        }

        /// <summary>The scene changes at the end of the frame.</summary>
        public static void LoadLevel(int index) { Engine.PendingScene = index; }
    }

    public static class Debug
    {
        public static void Log(object message) { Host.Record(message + ""); }
        public static void LogWarning(object message) { Host.Record("Warning: " + message); }
        public static void LogError(object message) { Host.Record("Error: " + message); }
        public static void LogException(Exception exception) { Host.Record("Exception: " + exception); }
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> Prefs;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        private static Dictionary<string, string> All
        {
            get
            {
                if (Prefs != null) return Prefs;
                Prefs = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath).Where(l => l.Contains('=')))
                        Prefs[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
                return Prefs;
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            return All.TryGetValue(key, out var v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return All.TryGetValue(key, out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetInt(string key, int value) { All[key] = value.ToString(CultureInfo.InvariantCulture); }

        public static void SetFloat(string key, float value) { All[key] = value.ToString("R", CultureInfo.InvariantCulture); }

        /// <summary>
        /// Only this call writes the file, unlike Unity, which also writes preferences when the
        /// application quits, so values set without Save are lost when the process ends.
        /// </summary>
        public static void Save() { File.WriteAllLines(FilePath, All.Select(p => p.Key + "=" + p.Value)); }
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

    public static class Input
    {
        public static Vector3 mousePosition { get { return Host.Pointer; } }
        public static bool GetMouseButtonDown(int button) { return Host.Buttons.Contains(button); }
        public static bool GetKeyDown(KeyCode key) { return Host.Keys.Contains(key); }
    }

    public static class Screen
    {
        /// <summary>
        /// Always 1280 by 720 in this stub, unlike Unity, which reports the real size of the game
        /// window.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    /// <summary>Off Android there is no Java VM: constructing one throws, as it does there.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw new Exception("AndroidJavaObject " + className + " is only supported on Android.");
        }

        public T GetStatic<T>(string fieldName) { throw new NotSupportedException(); }
        public T CallStatic<T>(string methodName, params object[] args) { throw new NotSupportedException(); }
        public T Call<T>(string methodName, params object[] args) { throw new NotSupportedException(); }
        public void Call(string methodName, params object[] args) { throw new NotSupportedException(); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
