/*
 * Static wrapper over Unity's Debug logging with info, warning and error levels; Init writes a
 * start line stamped with the local time.
 */
using System;
using UnityEngine;

namespace Framework
{
    public static class Log
    {
        public static void Init()
        {
            Debug.Log("Log start: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        }

        public static void Info(string message)
        {
            // The one-argument form always prints.
            Info(message, true);
        }

        // print false: a frequent routine line, left out
        public static void Info(string message, bool print)
        {
            if (print)
            {
                Debug.Log(message);
            }
        }

        public static void Warning(string message)
        {
            Debug.LogWarning(message);
        }

        public static void Error(string message)
        {
            Debug.LogError(message);
        }
    }
}
