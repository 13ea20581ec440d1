// Stand-in for the Unity engine (UnityEngine): logging, time, input, camera, 2D ray hits, scene
// loading and the asset placeholders (sprites, sounds, animators, textures), which keep the values
// set on them. A played sound prints its clip's name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Warning,
        Log
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void Log(object message, LogType type)
        {
            var text = message == null ? "Null" : message.ToString();
            Console.WriteLine((type == LogType.Log ? "" : "[" + type.ToString().ToLowerInvariant() + "] ") + text.Replace(Environment.NewLine, " / ").Replace("\n", " / "));
            var handler = logMessageReceived;
            // The stack trace is always empty here, while Unity passes the call stack for errors.
            if (handler != null) handler(text, string.Empty, type);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Application.Log(message, LogType.Log); }
        public static void LogWarning(object message) { Application.Log(message, LogType.Warning); }
        public static void LogError(object message) { Application.Log(message, LogType.Error); }
    }

    public static class Time
    {
        static float scale = 1;

        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get { return scale; } set { scale = value; } }

        internal static void Advance(float seconds)
        {
            realtimeSinceStartup += seconds;
            deltaTime = seconds * scale;
            time += deltaTime;
        }
    }

    public enum KeyCode
    {
        None,
        F8,
        F11,
        LeftShift,
        RightShift,
        LeftControl,
        RightControl,
        LeftAlt,
        RightAlt
    }

    /// <summary>A press is true for the one frame the host sets it.</summary>
    public static class Input
    {
        static FrameInput frame = new FrameInput();

        public static Vector3 mousePosition { get; private set; }

        internal static void Set(FrameInput input)
        {
            frame = input;
            if (input.mouseDown != null) mousePosition = input.mouseDown.Value;
        }

        public static bool GetMouseButtonDown(int button) { return button == 0 && frame.mouseDown != null; }
        public static bool GetKeyDown(KeyCode key) { return frame.keys.Contains(key); }
        /// <summary>
        /// True only in the frame the key is listed, as with GetKeyDown; Unity's GetKey stays true
        /// in every frame the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) { return frame.keys.Contains(key); }
    }

    /// <summary>An orthographic camera looking along +z.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public bool orthographic = true;
        public int pixelWidth = 800;
        public int pixelHeight = 600;

        public static Camera main
        {
            // Any enabled camera qualifies here, while Unity's Camera.main takes only a camera
            // tagged MainCamera.
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled); }
        }

        float UnitsPerPixel { get { return 2 * orthographicSize / pixelHeight; } }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var p = transform.position;
            var origin = new Vector3(p.x + (position.x - pixelWidth / 2f) * UnitsPerPixel, p.y + (position.y - pixelHeight / 2f) * UnitsPerPixel, p.z);
            return new Ray { origin = origin, direction = new Vector3(0, 0, 1) };
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = transform.position;
            return new Vector3((position.x - p.x) / UnitsPerPixel + pixelWidth / 2f, (position.y - p.y) / UnitsPerPixel + pixelHeight / 2f, position.z - p.z);
        }
    }

    /// <summary>A square of the object's world scale at its world position.</summary>
    public class Collider2D : Behaviour
    {
        internal bool Holds(Vector3 point)
        {
            var p = transform.position;
            var s = transform.lossyScale;
            return Math.Abs(point.x - p.x) <= Math.Abs(s.x) / 2 && Math.Abs(point.y - p.y) <= Math.Abs(s.y) / 2;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics2D
    {
        // The hit is the nearest active collider along the ray that holds the point.
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance)
        {
            // distance is ignored here, while Unity finds only hits within it.
            var hit = Object.FindObjectsOfType<Collider2D>()
                .Where(c => c.enabled && c.Holds(ray.origin) && c.transform.position.z >= ray.origin.z)
                .OrderBy(c => c.transform.position.z).FirstOrDefault();
            return new RaycastHit2D { collider = hit };
        }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public bool loop;
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // isPlaying stays true until Pause, while in Unity it turns false when a clip that
            // does not loop ends.
            isPlaying = true;
            PlayClipAtPoint(clip, Vector3.zero, 1);
        }

        public void Pause() { isPlaying = false; }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            Debug.Log("sound: " + (clip == null ? "none" : clip.name));
        }
    }

    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();
        public readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetTrigger(string name) { triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }
        public void SetFloat(string name, float value) { floats[name] = value; }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Shader : Object
    {
    }
}
