// Stand-in for Unity's UnityEngine.Application: data folder from GAME_DATA_PATH (else <temp>/game-data); OpenURL prints the address.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Path.GetTempPath(), "game-data");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static bool isPlaying => true;

        public static void OpenURL(string url) => Console.Out.WriteLine("OpenURL: " + url);
    }
}
