// Stand-in for UnityEngine.Debug (Unity engine): log lines written to the console with a prefix.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            // This writes to standard output, not Unity's log.
            Console.Out.WriteLine("[Log] " + message);
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine("[Warning] " + message);
        }

        public static void LogError(object message)
        {
            Console.Out.WriteLine("[Error] " + message);
        }
    }
}
