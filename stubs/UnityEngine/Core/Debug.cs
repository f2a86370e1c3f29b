// Stand-in for UnityEngine.Debug (Unity engine): the log goes to standard output and error, and is kept for the host and tests.
using System;
using System.Collections.Generic;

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

    public static class Debug
    {
        // Every line logged since the last reset, for the host and tests to read.
        public static readonly List<string> Lines = new List<string>();

        public static bool Quiet { get; set; }

        private static void Write(LogType type, object message)
        {
            string text = (type == LogType.Log ? string.Empty : type + ": ") + (message ?? "Null");
            Lines.Add(text);
            if (Quiet)
            {
                return;
            }
            if (type == LogType.Log || type == LogType.Warning)
            {
                Console.Out.WriteLine(text);
            }
            else
            {
                Console.Error.WriteLine(text);
            }
        }

        public static void Log(object message)
        {
            Write(LogType.Log, message);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message);
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }
    }
}
