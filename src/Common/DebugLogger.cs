/*
 * Thin static wrappers over Unity's Debug logging; LogResError writes through Debug.LogWarning,
 * the same call LogWarnning makes.
 */
using UnityEngine;

namespace Common
{
    public static class DebugLogger
    {
        public static void Log(object obj)
        {
            Debug.Log(obj);
        }

        public static void LogError(object obj)
        {
            Debug.LogError(obj);
        }

        public static void LogWarnning(object obj) 
        {
            Debug.LogWarning(obj);
        }

        public static void LogResError(object obj)
        {
             Debug.LogWarning(obj); 
        }
    }
}
