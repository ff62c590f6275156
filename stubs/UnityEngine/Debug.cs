// Stand-in for the Unity engine (UnityEngine): the console log. Messages go to standard output
// and to Application.logMessageReceived; drawing helpers do nothing.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void Write(object message, LogType type)
        {
            var text = message?.ToString() ?? "Null";
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            // The stack trace is always empty in this stub, while Unity passes one unless stack
            // traces are turned off for that log type.
            logMessageReceived?.Invoke(text, string.Empty, type);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Application.Write(message, LogType.Log);
        public static void LogWarning(object message) => Application.Write(message, LogType.Warning);
        public static void LogError(object message) => Application.Write(message, LogType.Error);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
