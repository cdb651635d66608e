// Stand-in for the engine's object model (UnityEngine): objects that compare to null once destroyed,
// game objects with components, transforms with parents, behaviours and their coroutines and invokes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }
        internal virtual bool Dead { get { return destroyed; } }

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.Dead, bn = b is null || b.Dead;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !(o is null) && !o.Dead; }

        public static void Destroy(Object obj) { Engine.Destroy(obj, 0); }
        public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
        public static void DontDestroyOnLoad(Object obj) { Engine.Root(obj).kept = true; }
        public static Object Instantiate(Object original) { return Engine.Clone(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }
        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        /// <summary>
        /// Only components are gathered, so FindObjectsOfType&lt;GameObject&gt;() always returns an
        /// empty array here, unlike Unity, which returns the game objects themselves.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.Live().SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>().ToArray();
        }
        /// <summary>
        /// Returns the bare name, unlike Unity, which appends the object's type in parentheses.
        /// </summary>
        public override string ToString() { return name; }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, prefab, kept;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
            if (Engine.building != null) Engine.building.Add(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            Engine.ActiveChanged(this, was);
        }

        internal void Attach(Component c) { c.gameObject = this; components.Add(c); }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>() { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        /// <summary>
        /// Walks every descendant, inactive ones included, unlike Unity's overload without
        /// arguments, which skips inactive children; GetComponentInChildren above inherits this.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            return transform.Walk().SelectMany(t => t.gameObject.components).Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        public void SendMessage(string methodName) { Engine.Send(this, methodName, null, false, true); }
        public void SendMessage(string methodName, object value) { Engine.Send(this, methodName, value, true, true); }
        public void SendMessage(string methodName, SendMessageOptions options) { Engine.Send(this, methodName, null, false, options == SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.Send(this, methodName, value, true, options == SendMessageOptions.RequireReceiver); }

        /// <summary>
        /// Matches the whole name only; Unity also accepts a slash-separated path of parent and
        /// child names, which finds nothing here unless one object's name contains that slash.
        /// </summary>
        public static GameObject Find(string name) { return Engine.Live().FirstOrDefault(g => g.name == name); }
        /// <summary>
        /// Any string is accepted as a tag: one that is not defined gives null here and an empty
        /// array below, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) { return Engine.Live().FirstOrDefault(g => g.tag == tag); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.Live().Where(g => g.tag == tag).ToArray(); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        internal override bool Dead { get { return destroyed || gameObject.Dead; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        // Setting the parent keeps the world position and rotation.
        public Transform parent
        {
            get { return parentTransform; }
            // Only position and rotation are restored. localScale stays as it was, so the world
            // scale changes under a scaled parent, where Unity adjusts localScale to keep it.
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                if (!(parentTransform is null)) parentTransform.children.Remove(this);
                parentTransform = value;
                if (!(value is null)) value.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform is null ? localScale : Scale(parentTransform.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return parentTransform is null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform is null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform is null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, l = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.magnitude > 1e-6f) rotation = Quaternion.LookRotation(d);
        }
        public void LookAt(Transform target) { LookAt(target.position); }

        internal IEnumerable<Transform> Walk()
        {
            yield return this;
            foreach (Transform c in children.ToList())
                foreach (Transform t in c.Walk()) yield return t;
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour m && m.awoken && gameObject.activeInHierarchy)
                    Engine.Call(m, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal string name;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float resumeAt;
        internal Coroutine waitFor;
        internal bool done;
        internal int startFrame;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    internal class Invocation
    {
        internal string name;
        internal float at, repeat = -1;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> routines = new List<Coroutine>();
        internal readonly List<Invocation> invokes = new List<Invocation>();

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return Engine.Call(this, methodName) as Coroutine; }
        public void StopCoroutine(string methodName) { routines.RemoveAll(r => r.name == methodName); }

        public void Invoke(string methodName, float time) { invokes.Add(new Invocation { name = methodName, at = Time.time + time }); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invokes.Add(new Invocation { name = methodName, at = Time.time + time, repeat = repeatRate });
        }
        public void CancelInvoke() { invokes.Clear(); }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
