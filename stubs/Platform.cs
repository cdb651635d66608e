// Stand-in for the engine's platform services (UnityEngine): time, input, the application, the log,
// the screen and the device. Setters marked "Host" are not engine API: the host program sets them.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1;
    }

    public enum KeyCode { None, A, D, Escape }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static bool held, pressed, released;
        public static Vector3 mousePosition;   // Host sets it.
        public static Vector3 acceleration;    // Host sets it.

        public static float GetAxisRaw(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && pressed; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && released; }

        // Host: an axis keeps its value until set again.
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        // Host: a key is down for this frame.
        public static void PressKey(KeyCode key) { keysDown.Add(key); }
        // Host: the left mouse button (or a touch) goes down or up.
        public static void SetMouseButton(bool down)
        {
            if (down && !held) pressed = true;
            if (!down && held) released = true;
            held = down;
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            pressed = released = false;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        public static string loadedLevelName { get; internal set; }
        public static bool genuine;                // Host: no store verified this build.
        public static string persistentDataPath = Path.Combine(AppContext.BaseDirectory, "data");   // Host sets it.

        public static void LoadLevel(string name) { Engine.LoadLevel(name); }
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        internal static void Log(LogType type, object message)
        {
            if (logMessageReceived != null) logMessageReceived(message + string.Empty, string.Empty, type);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Application.Log(LogType.Log, message); }
        public static void LogWarning(object message) { Application.Log(LogType.Warning, message); }
        public static void LogError(object message) { Application.Log(LogType.Error, message); }
        public static bool isDebugBuild;   // Host: a development build; the example is a release build.
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int width = 720;     // Host sets it.
        public static int height = 1280;   // Host sets it.
        public static int sleepTimeout;
    }

    public static class SystemInfo
    {
        public static bool supportsShadows = true;   // Host sets it.
    }

    public static class QualitySettings
    {
        static int level = 2;
        public static void SetQualityLevel(int index) { level = index; }
        public static int GetQualityLevel() { return level; }
    }
}
