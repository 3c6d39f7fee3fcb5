/*
 * Replaces Unity's logging and debug drawing with calls that do nothing. The class sits in the
 * global namespace, so an unqualified Debug in this program binds to it before the
 * UnityEngine.Debug brought in by the using directive. As a result Log, LogError, LogWarning,
 * LogException, Break, DrawLine and DrawRay are silenced, while isDebugBuild still reports Unity's
 * value.
 */
using UnityEngine;

public static class Debug{
    public static void Break()
    {
    }
    public static void Log(object message)
    {
    }
    public static void Log(object message, Object context)
    {
    }
    public static void LogError(object message)
    {
    }
    public static void LogError(object message, Object context)
    {
    }
    public static void LogWarning(object message)
    {
    }
    public static void LogWarning(object message, Object context)
    {
    }
    public static void LogException(object message)
    {
    }
    public static void LogException(object message, Object context)
    {
    }
    public static bool isDebugBuild
    {
        // This is the one member that forwards to Unity, so build checks still see the real
        // debug-build flag.
        get { return UnityEngine.Debug.isDebugBuild; }
    }
    public static void DrawLine(Vector3 start, Vector3 end)
    {
    }
    public static void DrawLine(Vector3 start, Vector3 end, Color color)
    {
    }
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
    {
    }
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
    {
    }
    public static void DrawRay(Vector3 start, Vector3 dir)
    {
    }
    public static void DrawRay(Vector3 start, Vector3 dir, Color color)
    {
    }
    public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
    {
    }
    public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest)
    {
    }
}
