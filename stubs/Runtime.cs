// A plain stand-in of Unity's API (UnityEngine): time, input set by the host, the console and the application.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape
    }

    public static class Time
    {
        public static float time { get; internal set; }
    }

    public static class Input
    {
        static Dictionary<string, float> held = new Dictionary<string, float>();
        static HashSet<string> pressed = new HashSet<string>();

        public static float GetAxis(string axisName) => held.GetValueOrDefault(axisName);

        public static bool GetButton(string buttonName) => held.ContainsKey(buttonName);

        public static bool GetButtonDown(string buttonName) => pressed.Contains(buttonName);

        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key.ToString());

        public static void Hold(string name, float value)
        {
            if (held.TryAdd(name, value))
            {
                pressed.Add(name);
            }
            held[name] = value;
        }

        public static void Release(string name) => held.Remove(name);

        public static void Press(string name) => pressed.Add(name);

        internal static void EndFrame() => pressed.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);

        /// <summary>
        /// Draws nothing here. Unity shows the ray in the editor's Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit()
        {
            Console.WriteLine("Application quit");
            quitting?.Invoke();
        }
    }
}
