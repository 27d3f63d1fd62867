// Stand-in for Unity's UnityEngine.Debug (logs go to the console; Out may be pointed elsewhere by the host).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        public static TextWriter Out;   // stand-in only: where logs go (null = Console.Out)
        static void Write(string kind, object m) => (Out ?? Console.Out).WriteLine(kind + (m == null ? "Null" : m.ToString()));
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception e) => Write("Exception: ", e);
    }
}
