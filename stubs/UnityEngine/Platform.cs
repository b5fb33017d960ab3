// Stand-in for Unity's platform services: Input, PlayerPrefs (in memory), Debug (standard output),
// Application, Screen, AudioListener, QualitySettings, the editor attributes and Gizmos.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None, A, D, Escape }

    public enum SystemLanguage { English, Portuguese, Spanish, Unknown }

    public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer }

    public enum QualityLevel { Fastest, Fast, Simple, Good, Beautiful, Fantastic }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static Touch[] touches = new Touch[0];
        static KeyCode[] keys = new KeyCode[0];

        public static int touchCount { get { return touches.Length; } }

        public static Touch GetTouch(int index) { return touches[index]; }

        public static bool GetKeyDown(KeyCode key) { return Array.IndexOf(keys, key) >= 0; }

        // The stand-in's own: what the host feeds for the current frame.
        public static void Feed(Touch[] frameTouches, params KeyCode[] frameKeys)
        {
            touches = frameTouches;
            keys = frameKeys;
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }

        public static void SetInt(string key, int value) { values[key] = value; }

        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }

        public static void SetString(string key, string value) { values[key] = value; }

        public static void DeleteAll() { values.Clear(); }
    }

    public static class Debug
    {
        // The stand-in's own: how many exceptions the engine has logged.
        public static int exceptionCount;

        public static void Log(object message) { Console.WriteLine(message); }

        /// <summary>
        /// The context object is ignored; Unity uses it to point at that object in the editor.
        /// </summary>
        public static void Log(object message, Object context) { Console.WriteLine(message); }

        public static void LogException(Exception exception)
        {
            exceptionCount++;
            Console.WriteLine(exception);
        }
    }

    public static class Application
    {
        // A phone's language: LANG starting en, es or pt, else Unknown.
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
                if (lang.StartsWith("en")) return SystemLanguage.English;
                if (lang.StartsWith("es")) return SystemLanguage.Spanish;
                if (lang.StartsWith("pt")) return SystemLanguage.Portuguese;
                return SystemLanguage.Unknown;
            }
        }

        /// <summary>
        /// Always Android, whatever machine runs the stub.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static event Action quitting;

        /// <summary>
        /// Only raises quitting; unlike Unity, the program does not stop.
        /// </summary>
        public static void Quit() { quitting?.Invoke(); }

        /// <summary>
        /// Prints the link rather than opening it.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("Opening URL: " + url); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes, not the real display's.
        /// </summary>
        public static int width { get { return 1080; } }

        public static int height { get { return 1920; } }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public static class QualitySettings
    {
        public static QualityLevel currentLevel = QualityLevel.Fast;
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    // The editor's drawing: nothing is drawn here.
    public static class Gizmos
    {
        public static Color color;

        public static void DrawCube(Vector3 center, Vector3 size) { }

        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
