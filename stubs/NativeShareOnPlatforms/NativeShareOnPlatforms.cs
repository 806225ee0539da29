// Stand-in for the NativeShareOnPlatforms plug-in (the device's share sheet): the shared text goes to the log.
using UnityEngine;

public static class NativeShareOnPlatforms
{
    public static void Share(string text, string tag) { PlayerLoop.Write("Share (" + tag + "): " + text); }
}
