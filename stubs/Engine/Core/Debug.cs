// Plain stand-in for the engine's UnityEngine.Debug, written from the scripts' calls: log lines go to
// the console (stdout); warnings and errors carry a prefix; drawing calls draw nothing.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        private static readonly object consoleLock = new object();

        private static void Write(string prefix, object message)
        {
            lock (consoleLock)
            {
                Console.Out.WriteLine(prefix + (message is null ? "Null" : message.ToString()));
                Console.Out.Flush();
            }
        }

        public static void Log(object message)
        {
            Write("", message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning: ", message);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message);
        }

        public static void LogException(Exception exception)
        {
            Write("Exception: ", exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }
    }
}
