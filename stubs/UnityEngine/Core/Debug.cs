// Stand-in for UnityEngine.Debug (Unity's engine is not available here): the log goes to standard output.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { PlayerLoop.Write(Text(message)); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { PlayerLoop.Write("Warning: " + Text(message)); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { PlayerLoop.Write("Error: " + Text(message)); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(System.Exception exception) { PlayerLoop.Write("Exception: " + exception); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        static string Text(object message) { return message == null ? "Null" : message.ToString(); }
    }
}
