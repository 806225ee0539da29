using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts a view as the Player does, on a fresh engine.
static class Scene
{
    // The setting that starts a scene without the server in its own offline mode.
    public const string Offline = "kGlobals.offlineModeActive=true";

    public static void Load(string view, params string[] settings)
    {
        PlayerLoop.Reset();
        kGlobals.offlineModeActive = false;
        Views.LoadScene(view, settings);
    }

    // The sample scene data, 001_Assets/data/scene.
    public static string DataFolder
    {
        get { return Path.GetFullPath(Path.Combine(Views.FindFile("player"), "../../../data/scene")); }
    }

    public static T Get<T>(string path) where T : Component
    {
        return PlayerLoop.FindPath(path, true).GetComponent<T>();
    }

    public static string TempFolder()
    {
        var dir = Path.Combine(Path.GetTempPath(), "rp-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }
}
