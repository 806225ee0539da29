// Stand-in for UnityEngine.Application (Unity's engine is not available here): OpenURL, Quit and LoadLevel are written to the log; data folders live under a settable root.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, PS3 = 9, XBOX360 = 10, Android = 11, NaCl = 12, LinuxPlayer = 13, FlashPlayer = 15,
        LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20, PS4 = 25, XboxOne = 27,
        tvOS = 31, Switch = 32
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        static string root, data, persistent;

        public static bool isPlaying { get; set; } = true;
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

        // Host side: the folder the data folders are made in (default: a folder in the system temp dir for this run).
        public static string rootPath
        {
            get { return root ?? (root = Path.Combine(Path.GetTempPath(), "unity-standin-" + Environment.ProcessId)); }
            set { root = value; }
        }
        public static string dataPath { get { return Folder(data, "Data"); } set { data = value; } }
        public static string persistentDataPath { get { return Folder(persistent, "PersistentData"); } set { persistent = value; } }

        public static void OpenURL(string url) { PlayerLoop.Write("Application.OpenURL: " + url); }
        public static void Quit() { PlayerPrefs.SaveIfLoaded(); PlayerLoop.Write("Application.Quit"); }
        public static void LoadLevel(string name) { PlayerLoop.Write("Application.LoadLevel: " + name); }
        public static void LoadLevel(int index) { PlayerLoop.Write("Application.LoadLevel: " + index); }

        static string Folder(string set, string sub)
        {
            string path = (set ?? Path.Combine(rootPath, sub)).Replace('\\', '/').TrimEnd('/');
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
