// Stand-in for the Unity engine's input, time, logging, application, camera, animation, audio,
// particle and UI types (UnityEngine, UnityEngine.UI). There is no screen or audio device: these
// keep the values that the game sets, for the host to read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape
    }

    /// <summary>
    /// Fed by the host: a press is seen during the next frame only, an axis holds its value.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<string> buttons = new HashSet<string>();
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>
        /// An unknown button gives false here and an axis never set gives 0, unlike Unity, which
        /// throws an ArgumentException for a button or axis name not set up in its input settings.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => buttons.Contains(buttonName);

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;

        public static void PressButton(string buttonName) => buttons.Add(buttonName);

        public static void PressKey(KeyCode key) => keys.Add(key);

        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        internal static void ClearPresses()
        {
            buttons.Clear();
            keys.Clear();
        }

        internal static void Reset()
        {
            ClearPresses();
            axes.Clear();
        }
    }

    public static class Time
    {
        public static float deltaTime => Engine.DeltaTime;
        public static float time => (float)Engine.time;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static event Action quitting;

        /// <summary>
        /// Quit only raises quitting and leaves the process running, unlike a Unity player, which
        /// closes.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
    }

    public class Animator : Behaviour
    {
        public string currentState;

        public void Play(string stateName) => currentState = stateName;
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>
    /// Linear between its keys, flat beyond them.
    /// </summary>
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public float Evaluate(float time)
        {
            int next = Array.FindIndex(keys, k => k.time >= time);
            if (next <= 0)
            {
                return next == 0 ? keys[0].value : keys[keys.Length - 1].value;
            }
            Keyframe a = keys[next - 1], b = keys[next];
            return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1;
    }
}
