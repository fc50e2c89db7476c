// Stand-in for Unity's Application, SystemInfo, Screen, Time, Debug and PlayerPrefs; the host sets their values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        static string dataPath;

        /// <summary>
        /// Fixed here; in Unity it is read-only and comes from the build settings.
        /// </summary>
        public static string identifier = "com.example.game";
        public static bool isEditor;

        /// <summary>Made when set, as the player makes it; by default under the user's application data.</summary>
        public static string persistentDataPath
        {
            get { return dataPath ?? (persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Game")); }
            set { dataPath = Directory.CreateDirectory(value).FullName; }
        }
    }

    public static class SystemInfo
    {
        public static string operatingSystem = Environment.OSVersion.VersionString;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes here; Unity reports the actual screen or window size in pixels.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        internal static float unscaledTime;
    }

    public static class Debug
    {
        /// <summary>
        /// Draws nothing here; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    /// <summary>Kept in a file under persistentDataPath, read again whenever that path changes.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, int> Values
        {
            get
            {
                string path = FilePath;
                if (loadedFrom == path) return values;
                loadedFrom = path;
                values = new Dictionary<string, int>();
                if (File.Exists(path))
                {
                    foreach (var line in File.ReadAllLines(path))
                    {
                        var pair = line.Split('=');
                        values[pair[0]] = int.Parse(pair[1]);
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var value) ? value : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void Save() => File.WriteAllLines(FilePath, Values.Select(pair => pair.Key + "=" + pair.Value));
    }
}
