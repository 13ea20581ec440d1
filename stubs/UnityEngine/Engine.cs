// Stand-in for the Unity engine (UnityEngine): the player loop. Messages by reflection (Awake,
// Start, Update, OnGUI, OnDestroy), coroutines, end-of-frame destruction, Instantiate's copy and
// scene loading. Engine.Step is the one host-side entry: it advances a frame after setting input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Input the host sets for one frame.</summary>
    public class FrameInput
    {
        public Vector3? mouseDown;
        public List<KeyCode> keys = new List<KeyCode>();
        public string press;
        public Vector2? at;
        public string typeLabel, typeValue;
        // Which control with the pressed text or typed label, counted from 1 in drawing order.
        public int index = 1;
    }

    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        internal static int frameCount;

        public static void Step(float deltaTime, FrameInput input = null)
        {
            input = input ?? new FrameInput();
            Input.Set(input);
            GUI.Set(input);
            Time.Advance(deltaTime);
            frameCount++;
            var behaviours = components.OfType<MonoBehaviour>().ToList();
            foreach (var mb in behaviours)
            {
                if (Live(mb) && !mb.started)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
            foreach (var mb in behaviours)
                if (Live(mb)) Send(mb, "Update");
            foreach (var c in coroutines.ToList())
                if (!c.done && Ready(c)) Advance(c);
            coroutines.RemoveAll(c => c.done);
            foreach (var mb in behaviours)
                if (Live(mb)) Send(mb, "OnGUI");
            FlushDestroy();
            SceneManagement.SceneManager.Load();
            Input.Set(new FrameInput());
            GUI.Set(new FrameInput());
        }

        static bool Live(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabled && mb.awoken && mb.gameObject.activeInHierarchy;
        }

        internal static MethodInfo FindMessage(Type type, string name)
        {
            var key = type.FullName + "." + name;
            MethodInfo m;
            if (messages.TryGetValue(key, out m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return messages[key] = m;
        }

        internal static void Send(MonoBehaviour mb, string message)
        {
            var m = FindMessage(mb.GetType(), message);
            if (m == null) return;
            try
            {
                // The return value is dropped, so a Start or other message declared as IEnumerator
                // is only created here and its body never runs; Unity runs such a Start as a
                // coroutine.
                m.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void Awake(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null || mb.awoken || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            mb.awoken = true;
            Send(mb, "Awake");
        }

        internal static void AwakeTree(GameObject go)
        {
            foreach (var c in go.components.ToList()) Awake(c);
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) AwakeTree(child.gameObject);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        // Runs the routine to its next yield and notes what it waits for.
        static void Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                c.done = true;
                Debug.LogError(e);
                return;
            }
            c.wait = c.routine.Current;
            c.frame = frameCount;
            var seconds = c.wait as WaitForSeconds;
            if (seconds != null) c.resumeAt = Time.time + seconds.seconds;
        }

        static bool Ready(Coroutine c)
        {
            if (c.owner == null)
            {
                c.done = true;
                return false;
            }
            if (c.wait is WaitForSeconds) return Time.time >= c.resumeAt;
            var inner = c.wait as Coroutine;
            if (inner != null) return inner.done;
            return frameCount > c.frame;
        }

        static void FlushDestroy()
        {
            while (pendingDestroy.Count > 0)
            {
                var batch = pendingDestroy.ToList();
                pendingDestroy.Clear();
                foreach (var o in batch)
                {
                    if (o.destroyed) continue;
                    var go = o as GameObject;
                    if (go != null)
                    {
                        if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                        DestroyTree(go);
                    }
                    else
                    {
                        DestroyComponent((Component)o);
                    }
                }
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var child in go.transform.children.ToList()) DestroyTree(child.gameObject);
            foreach (var c in go.components.ToList()) DestroyComponent(c);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            var mb = c as MonoBehaviour;
            // No OnDisable is sent first, while Unity sends it to an enabled behaviour of an
            // active object before OnDestroy.
            if (mb != null && mb.awoken) Send(mb, "OnDestroy");
            c.destroyed = true;
            c.gameObject.components.Remove(c);
            components.Remove(c);
        }

        // Destroys every object of the scene.
        internal static void Clear()
        {
            foreach (var go in objects.ToList())
                if (go.transform.parent == null && !go.keepOnLoad) Object.Destroy(go);
            // Every coroutine ends here, including those of objects kept across the load, which go
            // on running in Unity.
            coroutines.Clear();
            FlushDestroy();
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal float resumeAt;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Instantiate's copy: public fields are copied, List and [Serializable] values and arrays are
    /// copied rather than shared, and references to objects inside the copy point at the copy.
    /// </summary>
    static class Cloner
    {
        internal static Object Clone(Object original, Vector3? position)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CreateTree(source, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = position ?? source.transform.position;
            Engine.AwakeTree(copy);
            return map[original];
        }

        static GameObject CreateTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            go.SetActiveSilently(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            foreach (var c in source.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children)
                CreateTree(child.gameObject, map).transform.parent = go.transform;
            return go;
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            // Only public fields are copied, while Unity's Instantiate also copies private fields
            // marked SerializeField.
            foreach (var f in source.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                object value;
                if (Copy(f.GetValue(source), map, out value)) f.SetValue(target, value);
            }
            FillNullLists(target);
        }

        static bool Copy(object value, Dictionary<Object, Object> map, out object result)
        {
            result = value;
            if (value == null || value is string || value.GetType().IsValueType) return true;
            var o = value as Object;
            if (o != null)
            {
                Object mapped;
                if (map.TryGetValue(o, out mapped)) result = mapped;
                return true;
            }
            var type = value.GetType();
            if (type.IsArray)
            {
                var array = (Array)((Array)value).Clone();
                for (int i = 0; i < array.Length; i++)
                {
                    object item;
                    Copy(array.GetValue(i), map, out item);
                    array.SetValue(item, i);
                }
                result = array;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var element in (IList)value)
                {
                    object item;
                    Copy(element, map, out item);
                    list.Add(item);
                }
                result = list;
                return true;
            }
            if (type.IsSerializable && !(value is Delegate) && !(value is IDictionary))
            {
                result = Activator.CreateInstance(type, true);
                CopyFields(value, result, map);
                return true;
            }
            return false;
        }

        // Unity's serializer leaves no serialized List null.
        internal static void FillNullLists(object target)
        {
            foreach (var f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) && f.GetValue(target) == null)
                    f.SetValue(target, Activator.CreateInstance(f.FieldType));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    /// <summary>A scene is loaded at the end of the frame: every object of the old one is destroyed.</summary>
    public static class SceneManager
    {
        static string requested;
        /// <summary>
        /// The first scene has a fixed name here, while Unity reports the scene it actually loaded.
        /// </summary>
        static Scene active = new Scene { name = "Game" };

        public static void LoadScene(string sceneName) { requested = sceneName; }

        public static Scene GetActiveScene() { return active; }

        internal static void Load()
        {
            if (requested == null) return;
            active = new Scene { name = requested };
            requested = null;
            Engine.Clear();
        }
    }
}
