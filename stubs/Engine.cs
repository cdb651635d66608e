// Stand-in for the engine's runtime (UnityEngine), with the host-only members that a program uses to
// drive it: scene builders, prefabs, the frame loop and its order, messages, cloning and contacts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> building;
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        static string pendingLevel;
        static int frame;

        // Host: the builder that lays out a scene's objects when that scene loads.
        public static void RegisterScene(string name, Action build) { builders[name] = build; }

        // Host: a prefab is an asset outside the scene, only there to be cloned.
        public static void MarkPrefab(GameObject go) { go.prefab = true; }

        // Host: loads a scene at once, as at the end of a frame.
        public static void Load(string name)
        {
            foreach (GameObject g in objects.ToList())
                if (!g.destroyed && !Root(g).kept && g.transform.parent is null) Kill(g);
            doomed.RemoveAll(d => d.Key.Dead);
            contacts.Clear();
            Application.loadedLevelName = name;
            building = new List<GameObject>();
            builders[name]();
            List<GameObject> built = building;
            building = null;
            foreach (GameObject g in built)
                if (InScene(g) && g.activeInHierarchy)
                    foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList()) Wake(m);
        }

        internal static void LoadLevel(string name) { pendingLevel = name; }

        // Host: runs one frame of dt seconds.
        public static void Frame(float dt)
        {
            frame++;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour m in Behaviours())
                if (!m.started && Alive(m)) { m.started = true; Call(m, "Start"); }
            foreach (MonoBehaviour m in Behaviours())
                if (m.started && Alive(m)) Call(m, "Update");
            foreach (Animation a in Live().SelectMany(g => g.components.OfType<Animation>()).ToList())
                if (a.enabled) a.Sample();
            foreach (MonoBehaviour m in Behaviours())
                foreach (Coroutine c in m.routines.ToList())
                {
                    if (!m.routines.Contains(c) || c.startFrame == frame || !m.gameObject.activeInHierarchy) continue;
                    if ((c.waitFor != null && !c.waitFor.done) || Time.time < c.resumeAt) continue;
                    c.waitFor = null;
                    Advance(c);
                }
            foreach (MonoBehaviour m in Behaviours())
                foreach (Invocation i in m.invokes.ToList())
                {
                    if (!Alive(m) || !m.invokes.Contains(i) || i.at > Time.time) continue;
                    if (i.repeat < 0) m.invokes.Remove(i);
                    else i.at += Math.Max(i.repeat, 0.001f);
                    Call(m, i.name);
                }
            foreach (MonoBehaviour m in Behaviours())
                if (m.started && Alive(m)) Call(m, "LateUpdate");
            Contacts();
            foreach (KeyValuePair<Object, float> d in doomed.ToList())
                if (d.Value <= Time.time) { doomed.Remove(d); Kill(d.Key); }
            Input.EndFrame();
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                Load(level);
            }
        }

        internal static GameObject Root(Object o)
        {
            Transform t = o is GameObject g ? g.transform : ((Component)o).transform;
            while (!(t.parent is null)) t = t.parent;
            return t.gameObject;
        }

        internal static bool InScene(GameObject g) { return !g.destroyed && !Root(g).prefab; }
        internal static List<GameObject> Live() { return objects.Where(g => g.activeInHierarchy && InScene(g)).ToList(); }
        static List<MonoBehaviour> Behaviours() { return Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList(); }
        static bool Alive(MonoBehaviour m) { return !m.Dead && m.awoken && m.enabled && m.gameObject.activeInHierarchy && InScene(m.gameObject); }

        static void Wake(MonoBehaviour m)
        {
            if (!m.awoken) { m.awoken = true; Call(m, "Awake"); }
            if (m.enabled && !m.Dead) Call(m, "OnEnable");
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour m && building == null && InScene(c.gameObject) && c.gameObject.activeInHierarchy) Wake(m);
        }

        internal static void ActiveChanged(GameObject g, bool was)
        {
            if (building != null || !InScene(g) || g.activeInHierarchy == was) return;
            Activate(g.transform, !was);
        }

        static void Activate(Transform t, bool on)
        {
            foreach (MonoBehaviour m in t.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                if (on) Wake(m);
                else if (m.awoken)
                {
                    if (m.enabled) Call(m, "OnDisable");
                    m.routines.Clear();
                }
            }
            foreach (Transform c in t.children.ToList())
                if (c.gameObject.active) Activate(c, on);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (!(obj is null)) doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void Kill(Object o)
        {
            if (o.Dead) return;
            if (o is Component c && !(o is Transform))
            {
                // Destroying a component here only marks and detaches it, with no OnDisable or
                // OnDestroy. Unity sends an enabled behaviour OnDisable and then OnDestroy.
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            GameObject g = o as GameObject ?? ((Component)o).gameObject;
            // A destroyed object's behaviours get OnDisable through Activate but never OnDestroy,
            // unlike Unity, which sends OnDestroy to each of them.
            if (g.activeInHierarchy && InScene(g)) Activate(g.transform, false);
            foreach (Transform t in g.transform.Walk().ToList())
            {
                t.gameObject.destroyed = true;
                foreach (Component k in t.gameObject.components) k.destroyed = true;
                objects.Remove(t.gameObject);
            }
            if (!(g.transform.parent is null)) g.transform.parent.children.Remove(g.transform);
        }

        // Messages: the method of that name on the class or its bases, private ones too; the overload whose
        // parameter fits the argument, else one a number converts to, else one with no parameter.
        static MethodInfo Pick(Type type, string name, object arg, bool hasArg)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo[] found))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type k = type; k != null && k != typeof(MonoBehaviour); k = k.BaseType)
                    list.AddRange(k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name));
                methods[(type, name)] = found = list.ToArray();
            }
            MethodInfo fit = null, convert = null, none = null;
            foreach (MethodInfo m in found)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) none = none ?? m;
                else if (ps.Length == 1 && hasArg)
                {
                    Type pt = ps[0].ParameterType;
                    if (arg == null ? !pt.IsValueType : pt.IsInstanceOfType(arg)) fit = fit ?? m;
                    else if (arg != null && IsNumber(arg.GetType()) && IsNumber(pt)) convert = convert ?? m;
                }
            }
            return fit ?? convert ?? none;
        }

        static bool IsNumber(Type t) { return t.IsPrimitive && t != typeof(bool) && t != typeof(char); }

        internal static object Call(MonoBehaviour m, string name, object arg = null, bool hasArg = false)
        {
            MethodInfo mi = Pick(m.GetType(), name, arg, hasArg);
            return mi == null ? null : Invoke(m, mi, arg);
        }

        static object Invoke(MonoBehaviour m, MethodInfo mi, object arg)
        {
            ParameterInfo[] ps = mi.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg == null || ps[0].ParameterType.IsInstanceOfType(arg) ? arg : Convert.ChangeType(arg, ps[0].ParameterType) };
            try
            {
                object result = mi.Invoke(m, args);
                return result is IEnumerator e ? StartRoutine(m, e, mi.Name) : result;
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogError(ex.InnerException.ToString());
                return null;
            }
        }

        internal static void Send(GameObject go, string name, object arg, bool hasArg, bool require)
        {
            bool received = false;
            foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo mi = Pick(m.GetType(), name, arg, hasArg);
                if (mi == null) continue;
                received = true;
                Invoke(m, mi, arg);
            }
            if (!received && require) Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        internal static Coroutine StartRoutine(MonoBehaviour m, IEnumerator e, string name)
        {
            Coroutine c = new Coroutine { owner = m, name = name, startFrame = frame };
            c.stack.Push(e);
            m.routines.Add(c);
            Advance(c);
            return c;
        }

        // Runs a coroutine to its next yield: null waits a frame, WaitForSeconds scaled time, a
        // Coroutine its end, and an IEnumerator runs nested.
        static void Advance(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogError(ex.ToString()); break; }
                if (!more) { c.stack.Pop(); continue; }
                if (top.Current is IEnumerator inner) { c.stack.Push(inner); continue; }
                if (top.Current is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                if (top.Current is Coroutine other) c.waitFor = other;
                return;
            }
            c.done = true;
            c.owner.routines.Remove(c);
        }

        // Instantiate: clones the whole hierarchy with its serialized fields, pointing references
        // inside it at the clone, names the clone "Name(Clone)" and wakes it.
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>();
            List<(Component, Component)> pairs = new List<(Component, Component)>();
            GameObject copy = CopyTree(src.transform, null, map, pairs);
            foreach ((Component s, Component d) in pairs) CopyFields(s, d, s.GetType(), map);
            copy.name = src.name + "(Clone)";
            copy.transform.position = position ?? src.transform.position;
            copy.transform.rotation = rotation ?? src.transform.rotation;
            if (copy.activeInHierarchy && building == null) Activate(copy.transform, true);
            return (Object)map[original];
        }

        static GameObject CopyTree(Transform s, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            GameObject g = new GameObject(s.gameObject.name) { tag = s.gameObject.tag, layer = s.gameObject.layer, active = s.gameObject.active };
            map[s.gameObject] = g;
            map[s] = g.transform;
            if (!(parent is null)) g.transform.parent = parent;
            g.transform.localPosition = s.localPosition;
            g.transform.localRotation = s.localRotation;
            g.transform.localScale = s.localScale;
            foreach (Component c in s.gameObject.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                Component d = (Component)Activator.CreateInstance(c.GetType());
                g.Attach(d);
                map[c] = d;
                pairs.Add((c, d));
                if (c is Behaviour b) ((Behaviour)d).enabled = b.enabled;
            }
            foreach (Transform child in s.children) CopyTree(child, g.transform, map, pairs);
            return g;
        }

        static readonly object skip = new object();

        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
        {
            for (Type k = type; k != null && k != typeof(Component) && k != typeof(Behaviour) && k != typeof(MonoBehaviour) && k != typeof(object); k = k.BaseType)
                foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    object v = CopyValue(f.GetValue(src), map);
                    if (v != skip) f.SetValue(dst, v);
                }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"))
            {
                object copy = Activator.CreateInstance(t, true);
                CopyFields(v, copy, t, map);
                return copy;
            }
            return skip;
        }

        // Contacts of box colliders on active objects, in pairs with a Rigidbody on one side: a trigger
        // overlap starting sends OnTriggerEnter; solid ones OnCollisionExit, Enter and Stay.
        static void Contacts()
        {
            List<Collider> cols = Live().SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed).ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Collider a in cols.Where(c => Body(c) != null).ToList())
                foreach (Collider b in cols)
                {
                    if (a == b || Body(a) == Body(b)) continue;
                    (Collider, Collider) key = a.id < b.id ? (a, b) : (b, a);
                    if (!now.Contains(key) && Overlap(a.Bounds(), b.Bounds())) now.Add(key);
                }
            foreach ((Collider a, Collider b) in contacts.Where(k => !now.Contains(k)).ToList())
                if (!a.isTrigger && !b.isTrigger && !a.Dead && !b.Dead) Touch(a, b, "OnCollisionExit");
            foreach ((Collider a, Collider b) in now.ToList())
            {
                if (a.Dead || b.Dead) continue;
                bool entered = !contacts.Contains((a, b));
                if (a.isTrigger || b.isTrigger)
                {
                    // Trigger pairs send only OnTriggerEnter, on the first frame of an overlap.
                    // Unity also sends OnTriggerStay each frame while it lasts and OnTriggerExit
                    // when it ends.
                    if (!entered) continue;
                    Send(a.gameObject, "OnTriggerEnter", b, true, false);
                    if (!b.Dead) Send(b.gameObject, "OnTriggerEnter", a, true, false);
                }
                else
                {
                    if (entered) Touch(a, b, "OnCollisionEnter");
                    Touch(a, b, "OnCollisionStay");
                }
            }
            contacts = now;
        }

        static void Touch(Collider a, Collider b, string message)
        {
            Send(a.gameObject, message, new Collision(b), true, false);
            if (!b.Dead && !a.Dead) Send(b.gameObject, message, new Collision(a), true, false);
        }

        static Rigidbody Body(Collider c)
        {
            for (Transform t = c.transform; !(t is null); t = t.parent)
            {
                Rigidbody r = t.gameObject.GetComponent<Rigidbody>();
                if (!(r is null)) return r;
            }
            return null;
        }

        static bool Overlap((Vector3 c, Vector3 h) a, (Vector3 c, Vector3 h) b)
        {
            const float e = 1e-4f;
            return Math.Abs(a.c.x - b.c.x) <= a.h.x + b.h.x + e && Math.Abs(a.c.y - b.c.y) <= a.h.y + b.h.y + e
                && Math.Abs(a.c.z - b.c.z) <= a.h.z + b.h.z + e;
        }

        // The nearest box hit within the distance and the layer mask; a box the ray starts in is not hit.
        internal static bool Raycast(Vector3 origin, Vector3 dir, out RaycastHit hit, float distance, int mask)
        {
            hit = new RaycastHit();
            float best = float.MaxValue;
            foreach (Collider c in Live().Where(g => (mask & (1 << g.layer)) != 0).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled))
            {
                (Vector3 ctr, Vector3 h) = c.Bounds();
                float[] o = { origin.x - ctr.x, origin.y - ctr.y, origin.z - ctr.z }, d = { dir.x, dir.y, dir.z }, s = { h.x, h.y, h.z };
                if (Math.Abs(o[0]) <= s[0] && Math.Abs(o[1]) <= s[1] && Math.Abs(o[2]) <= s[2]) continue;
                float near = 0, far = distance;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (Math.Abs(d[i]) < 1e-9f) { if (Math.Abs(o[i]) > s[i]) far = -1; continue; }
                    float t1 = (-s[i] - o[i]) / d[i], t2 = (s[i] - o[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near < best) { best = near; hit.transform = c.transform; }
            }
            return best != float.MaxValue;
        }
    }
}
