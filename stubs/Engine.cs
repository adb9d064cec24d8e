// Stand-in for the Unity engine: the frame loop that a host runs, time, input that the host sets, the
// cursor and the log.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: each frame is 1/60 s.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        static float fixedTime;

        public static void Run(float seconds)
        {
            for (int frames = (int)MathF.Round(seconds / FrameTime); frames > 0; frames--)
            {
                Frame();
            }
        }

        /// <summary>
        /// Awake, then Start, for new scripts on active objects; fixed steps of scaled time
        /// (FixedUpdate, then physics); Update; agents walk; coroutines resume; a pending scene
        /// loads.
        /// </summary>
        public static void Frame()
        {
            Input.NextFrame();
            Time.frameCount++;
            Time.realtimeSinceStartup += FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour behaviour in SceneManager.Components<MonoBehaviour>().Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                behaviour.Send("Awake");
            }
            foreach (MonoBehaviour behaviour in SceneManager.Components<MonoBehaviour>().Where(b => !b.started && b.enabled))
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
            {
                Send("FixedUpdate");
                Physics.Step();
            }
            Send("Update");
            foreach (NavMeshAgent agent in SceneManager.Components<NavMeshAgent>().Where(agent => agent.enabled))
            {
                agent.Walk();
            }
            Coroutines.Resume();
            SceneManager.LoadPending();
        }

        static void Send(string message)
        {
            foreach (MonoBehaviour behaviour in SceneManager.Components<MonoBehaviour>().Where(b => b.started && b.enabled))
            {
                behaviour.Send(message);
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Scaled time; it stops at timeScale 0.
        /// </summary>
        public static float time;
        public static float deltaTime;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        public static float realtimeSinceStartup;
        public static int frameCount;
    }

    public enum KeyCode
    {
        Q, E, F, Alpha1, Alpha2, Tab
    }

    /// <summary>
    /// Keys go by their KeyCode name and buttons by their own; the host holds and lets go of them
    /// and sets the axes. "Down" is true only in the frame where a key or button goes down.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<string> down = new HashSet<string>(), before = new HashSet<string>();

        public static void Hold(string name, bool pressed)
        {
            if (pressed)
            {
                held.Add(name);
            }
            else
            {
                // Let go counts at once, so a press in the next frame goes down again.
                held.Remove(name);
                before.Remove(name);
            }
        }

        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        internal static void NextFrame()
        {
            down = new HashSet<string>(held.Except(before));
            before = new HashSet<string>(held);
        }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
    }

    public enum CursorLockMode
    {
        None, Locked, Confined
    }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        /// <summary>
        /// Editor drawing: there is no renderer, so it draws nothing.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    /// <summary>
    /// Editor drawing: there is no renderer, so it draws nothing.
    /// </summary>
    public static class Gizmos
    {
        public static Color color;

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }
}
