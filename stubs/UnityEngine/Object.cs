// Stand-in for the Unity engine (UnityEngine): the object model. Object, Component, Behaviour,
// MonoBehaviour, GameObject and Transform as the game expects them of Unity; no renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            if (Dead(a) || Dead(b)) return Dead(a) && Dead(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object exists) { return !Dead(exists); }

        // Destroyed at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (!Dead(obj)) Engine.pendingDestroy.Add(obj);
        }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, null); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // This stub ignores the rotation argument, unlike Unity, which gives the clone that
            // rotation.
            return Cloner.Clone(original, position);
        }

        // The object stays when another scene is loaded.
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? ((Component)target).gameObject;
            go.keepOnLoad = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.components.OfType<T>().Where(c => !c.destroyed && (c as Component).gameObject.activeInHierarchy).ToArray();
        }

        /// <summary>
        /// This stub returns the bare name, unlike Unity, which adds the type in parentheses.
        /// </summary>
        public override string ToString() { return name; }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject == null ? null : gameObject.transform; } }
        public override string name { get { return gameObject == null ? null : gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Engine.FindMessage(GetType(), methodName).Invoke(this, null));
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t && !c.destroyed) return t;
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T), true);
            Attach(c);
            Cloner.FillNullLists(c);
            Engine.Awake(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (!(c is Transform)) Engine.components.Add(c);
        }

        internal void SetActiveSilently(bool value) { active = value; }

        public void SetActive(bool value)
        {
            active = value;
            if (activeInHierarchy) Engine.AwakeTree(this);
        }

        // Calls the named method, private ones too, on every MonoBehaviour of the object.
        public void SendMessage(string methodName)
        {
            foreach (var c in components.OfType<MonoBehaviour>().ToList())
                if (!c.destroyed) Engine.Send(c, methodName);
        }

        public static GameObject Find(string name)
        {
            // Only the exact name is compared here, unlike Unity, which also accepts a
            // slash-separated hierarchy path.
            return Engine.objects.FirstOrDefault(o => !o.destroyed && o.name == name && o.activeInHierarchy);
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null) parentTransform.children.Remove(this);
                // Reparenting keeps localPosition here, so the world position moves, unlike Unity,
                // which keeps the world position.
                parentTransform = value;
                if (value != null) value.children.Add(this);
            }
        }

        public Vector3 lossyScale
        {
            get
            {
                var s = parent == null ? Vector3.one : parent.lossyScale;
                return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
            }
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
            set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            var s = lossyScale;
            // Only scale and offset are applied here, with no rotation as Unity applies.
            return position + new Vector3(p.x * s.x, p.y * s.y, p.z * s.z);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale;
            var d = p - position;
            return new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
        }
    }
}
