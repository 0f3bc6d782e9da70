// Stand-in for the Unity engine (UnityEngine): Application, Time, Debug, PlayerPrefs, Resources,
// Input and Screen. Plain own code written from the game's calls; not the engine's.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { LinuxPlayer, Android }

    public static class Application
    {
        /// <summary>The folder named by GAME_DATA_DIR, else "data" under the working directory; read at each use.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                path = Path.GetFullPath(string.IsNullOrEmpty(path) ? "data" : path);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        /// <summary>Set by Quit; the program that runs the frames ends when it sees it.</summary>
        public static bool QuitRequested { get; set; }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            QuitRequested = true;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        // Kept in doubles: a float clock loses whole frames after a few hundred seconds.
        public static double time { get; private set; }
        public static double unscaledTime { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float seconds)
        {
            deltaTime = seconds * timeScale;
            unscaledTime += seconds;
            time += deltaTime;
        }
    }

    /// <summary>Writes to standard error, so the screen printed on standard output stays readable.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
        public static void DrawRay(Vector3 start, Vector3 direction, Color color, float duration) { }
    }

    /// <summary>Kept in PlayerPrefs.json in the data folder.</summary>
    public static class PlayerPrefs
    {
        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, object> Read() =>
            File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();

        private static void Write(string key, object value)
        {
            var prefs = Read();
            prefs[key] = value;
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(prefs, Formatting.Indented));
        }

        public static bool HasKey(string key) => Read().ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Read().TryGetValue(key, out object v) && v is long l ? (int)l : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            Read().TryGetValue(key, out object v) && (v is double || v is long) ? Convert.ToSingle(v) : defaultValue;
        public static void SetInt(string key, int value) => Write(key, value);
    }

    public static class Resources
    {
        /// <summary>Inactive objects and prefabs too.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object =>
            Engine.AllObjects().SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Set by the program that runs the frames, for the next frame.</summary>
    public static class Input
    {
        private static bool mouseDown;
        private static Touch[] touches = new Touch[0];

        public static Vector3 mousePosition { get; set; }
        public static bool touchSupported => false;
        public static int touchCount => touches.Length;

        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static Touch GetTouch(int index) => touches[index];

        public static void PressMouse(Vector3 screenPosition)
        {
            mousePosition = screenPosition;
            mouseDown = true;
        }

        public static void SetTouches(params Touch[] current) => touches = current;

        internal static void EndFrame()
        {
            mouseDown = false;
            touches = new Touch[0];
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }
}
