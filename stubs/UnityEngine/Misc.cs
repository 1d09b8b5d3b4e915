// Stands in for the engine's Application, Debug, Handheld and Screen. Quitting, opening links and the
// activity indicator are recorded for the host instead of done.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static partial class Application
    {
        static List<string> openedURLs = new List<string>();

        public static bool isEditor
        {
            get { return false; }
        }

        /// <summary>
        /// Engine.persistentDataPath if set, else the PERSISTENT_DATA_PATH variable, else a folder in
        /// the user's home; made if missing, as the engine's always exists.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Engine.persistentDataPath;
                if (string.IsNullOrEmpty(path))
                {
                    path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                }
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static bool QuitCalled { get; private set; }

        /// <summary>Every URL opened, in order.</summary>
        public static List<string> OpenedURLs
        {
            get { return openedURLs; }
        }

        public static void Quit()
        {
            QuitCalled = true;
        }

        public static void OpenURL(string url)
        {
            openedURLs.Add(url);
        }

        /// <summary>For Engine.Reset: forgets what was recorded.</summary>
        internal static void ResetRecorded()
        {
            QuitCalled = false;
            openedURLs.Clear();
        }
    }

    public static partial class Debug
    {
        public static bool isDebugBuild
        {
            get { return false; }
        }

        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public static class Handheld
    {
        /// <summary>True between StartActivityIndicator and StopActivityIndicator.</summary>
        public static bool ActivityIndicatorShown { get; private set; }

        public static void StartActivityIndicator()
        {
            ActivityIndicatorShown = true;
        }

        public static void StopActivityIndicator()
        {
            ActivityIndicatorShown = false;
        }

        /// <summary>For Engine.Reset.</summary>
        internal static void ResetRecorded()
        {
            ActivityIndicatorShown = false;
        }
    }

    /// <summary>
    /// The host may set the size; a portrait phone by default.
    /// </summary>
    public static partial class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;

        /// <summary>For Engine.Reset.</summary>
        internal static void ResetRecorded()
        {
            width = 1080;
            height = 1920;
        }
    }
}
