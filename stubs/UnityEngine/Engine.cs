// Stand-in for Unity's engine (UnityEngine): the player loop, time, input, random numbers and the log.
// Engine is the host's side: it sets Input, then runs frames as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        public const float DeltaTime = 0.02f;
        public static bool HasQuit;
        internal static List<GameObject> Objects = new List<GameObject>();
        internal static List<Tuple<MonoBehaviour, string, float>> Invokes = new List<Tuple<MonoBehaviour, string, float>>();

        public static void Frame()
        {
            Time.time += DeltaTime;
            foreach (var behaviour in Live<MonoBehaviour>())
            {
                if (!behaviour || !behaviour.gameObject.activeInHierarchy)
                    continue;
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
                behaviour.Call("Update");
            }
            // Physics steps once after every Update here, whereas Unity runs its fixed-step
            // physics before Update.
            Physics.Step(DeltaTime);
            foreach (var invoke in Invokes.Where(i => i.Item3 <= Time.time).ToList())
            {
                Invokes.Remove(invoke);
                if (invoke.Item1)
                    invoke.Item1.Call(invoke.Item2);
            }
            Input.MouseDown = Input.MouseUp = Input.KeyUp = false;
        }

        public static void Run(float seconds)
        {
            for (var end = Time.time + seconds; Time.time < end; )
                Frame();
        }

        internal static List<T> Live<T>() where T : Component
        {
            return Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<T>()).ToList();
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (var behaviour in go.GetComponents<MonoBehaviour>())
                behaviour.Enable();
            foreach (var child in go.transform.children.ToList())
                Activate(child.gameObject);
        }

        // The player closes the game: every object is destroyed, as Unity does on quit.
        internal static void Quit()
        {
            HasQuit = true;
            foreach (var go in Objects.Where(o => o.transform.parent == null).ToList())
                Object.Destroy(go);
        }
    }

    public static class Time
    {
        public static float time;
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        // Set by the host for one frame: the touch went down or up, the back key was released.
        public static bool MouseDown, MouseUp, KeyUp;

        /// <summary>
        /// The button argument is ignored, so any button number reports the one touch, while Unity
        /// tracks each mouse button apart.
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            return MouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return MouseUp;
        }

        /// <summary>
        /// The key argument is ignored, so any key asked for reports the back-key flag, unlike
        /// Unity.
        /// </summary>
        public static bool GetKeyUp(KeyCode key)
        {
            return KeyUp;
        }
    }

    public static class Random
    {
        private static readonly System.Random Generator = new System.Random();

        public static int Range(int min, int max)
        {
            return Generator.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + (float)Generator.NextDouble() * (max - min);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }
}
