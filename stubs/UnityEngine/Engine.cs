// Stand-in for the Unity engine: the player loop. Not a Unity type: the host calls Engine.Frame()
// to run one frame (fixed steps, Update, invokes, coroutines, LateUpdate, camera renders,
// end-of-frame destroys).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class PendingDestroy { public Object obj; public float at; }
        internal class Invocation { public MonoBehaviour owner; public string method; public float at; public float repeat; }

        internal static List<GameObject> scene = new List<GameObject>();
        internal static List<PendingDestroy> destroyQueue = new List<PendingDestroy>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool buildingAssets;
        static float fixedAccumulator;

        /// <summary>Length of one frame in seconds, set by the host.</summary>
        public static float frameLength = 0.02f;
        /// <summary>Exceptions thrown by game code inside messages; Unity logs them and goes on.</summary>
        public static List<Exception> exceptions = new List<Exception>();
        /// <summary>Called where Unity would draw a camera's view, so that the host can look at the scene as it is then.</summary>
        public static Action<Camera> drawing;

        /// <summary>Builds objects as assets: not in the scene, no messages, until instantiated.</summary>
        public static GameObject BuildAsset(string name, Action<GameObject> build)
        {
            buildingAssets = true;
            try
            {
                GameObject go = new GameObject(name);
                build(go);
                return go;
            }
            finally { buildingAssets = false; }
        }

        /// <summary>Empties the scene and resets time, input and assets (tests start from here).</summary>
        public static void Reset()
        {
            foreach (GameObject go in scene.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            scene.Clear(); destroyQueue.Clear(); invokes.Clear(); coroutines.Clear(); exceptions.Clear();
            fixedAccumulator = 0;
            Time.Reset();
            Input.Reset();
            Screen.width = 800; Screen.height = 480;
            Resources.assets.Clear();
        }

        /// <summary>The components of type T on active objects of the scene.</summary>
        internal static List<T> Active<T>() where T : Component
        {
            List<T> list = new List<T>();
            foreach (GameObject go in scene.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T t && !c.destroyed) list.Add(t);
            return list;
        }
        /// <summary>Start for every behaviour that has not had it, then the message to all started ones.</summary>
        static void Run(string message)
        {
            List<MonoBehaviour> live = Active<MonoBehaviour>().FindAll(m => m.enabled && m.awoken);
            foreach (MonoBehaviour m in live)
            {
                if (m.started || m.destroyed || !m.enabled || !m.gameObject.activeInHierarchy) continue;
                m.started = true;
                Call(m, "Start", null);
            }
            foreach (MonoBehaviour m in live)
                if (m.started && !m.destroyed && m.enabled && m.gameObject.activeInHierarchy) Call(m, message, null);
        }

        public static void Frame()
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = frameLength;
            Time.unscaledTime += frameLength;
            float scaled = frameLength * Time.timeScale;
            fixedAccumulator += scaled;
            // The loop runs as many fixed steps as the accumulated time holds, with no cap. Unity
            // limits the time fed to its fixed steps in one frame by Time.maximumDeltaTime, so a
            // long frame here can run more FixedUpdate and physics steps than Unity would.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Time.fixedTime += Time.fixedDeltaTime;
                Run("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                Resume(typeof(WaitForFixedUpdate));
                Time.inFixedStep = false;
            }
            Time.time += scaled;
            Time.deltaTime = scaled;
            Run("Update");
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.at > Time.time || !invokes.Contains(i)) continue;
                if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
                if (!i.owner) { invokes.Remove(i); continue; }
                if (i.owner.gameObject.activeInHierarchy) Call(i.owner, i.method, null);
            }
            Resume(null);
            Run("LateUpdate");
            Render();
            Resume(typeof(WaitForEndOfFrame));
            // Pending destroys run only after LateUpdate, rendering and the end-of-frame
            // coroutines. Unity destroys objects after the Update loop but before rendering, so
            // here a destroyed object is still seen by OnPreCull, the drawing hook and
            // OnPostRender in that frame.
            foreach (PendingDestroy d in destroyQueue.ToArray())
            {
                if (d.at > Time.time) continue;
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
            Input.EndFrame();
        }

        /// <summary>Each enabled camera renders, by depth: the scripts on its object get OnPreCull before and OnPostRender after.</summary>
        static void Render()
        {
            List<Camera> cameras = Active<Camera>().FindAll(c => c.enabled);
            cameras.Sort((a, b) => a.depth.CompareTo(b.depth));
            foreach (Camera cam in cameras)
            {
                Send(cam.gameObject, "OnPreCull");
                if (drawing != null) drawing(cam);
                Send(cam.gameObject, "OnPostRender");
            }
        }
        static void Send(GameObject go, string message)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour m && m.started && m.enabled && !m.destroyed) Call(m, message, null);
        }

        static void Resume(Type kind)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || !c.owner || !c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); continue; }
                object w = c.waitingOn;
                bool due = kind == null
                    ? (w == null || (w is WaitForSeconds s && Time.time >= s.seconds) || (w is Coroutine inner && inner.done))
                    : kind.IsInstanceOfType(w);
                if (due) Step(c);
            }
        }
        internal static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more) { c.done = true; coroutines.Remove(c); return; }
            object w = c.routine.Current;
            if (w is WaitForSeconds s) w = new WaitForSeconds(Time.time + s.seconds);
            if (w is IEnumerator nested) w = c.owner.StartCoroutine(nested);
            c.waitingOn = w;
        }

        static Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo m;
            if (methodCache.TryGetValue((type, name), out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
            methodCache[(type, name)] = m;
            return m;
        }
        /// <summary>Calls a message by name, as Unity does; false when the object has no such method.</summary>
        internal static bool Call(Component c, string name, object arg)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new object[] { arg ?? (ps[0].HasDefaultValue ? ps[0].DefaultValue : null) };
            try
            {
                object result = m.Invoke(c, args);
                if (result is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            return true;
        }
        static void Report(Exception e)
        {
            exceptions.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour) Call(c, "Awake", null);
            }
            if (c is Behaviour b && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy) Enable(b);
        }
        internal static void Enable(Behaviour b)
        {
            if (b.enableCalled) return;
            b.enableCalled = true;
            if (b is MonoBehaviour) Call(b, "OnEnable", null);
        }
        internal static void Disable(Behaviour b)
        {
            if (!b.enableCalled) return;
            b.enableCalled = false;
            if (b is MonoBehaviour) Call(b, "OnDisable", null);
        }
        static void Hierarchy(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform t in go.transform.children.ToArray()) Hierarchy(t.gameObject, into);
        }
        internal static void Activate(GameObject go)
        {
            List<GameObject> all = new List<GameObject>();
            Hierarchy(go, all);
            foreach (GameObject g in all)
                if (g.activeInHierarchy)
                    foreach (Component c in g.components.ToArray()) Wake(c);
        }
        internal static void Deactivate(GameObject go)
        {
            List<GameObject> all = new List<GameObject>();
            Hierarchy(go, all);
            foreach (GameObject g in all)
                foreach (Component c in g.components.ToArray())
                    if (c is Behaviour b) Disable(b);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            // Destroying a Transform does nothing here and gives no message, whereas Unity logs an
            // error saying that a Transform component can't be destroyed.
            if (obj is Transform) return;
            if (obj is GameObject go)
            {
                List<GameObject> all = new List<GameObject>();
                Hierarchy(go, all);
                Deactivate(go);
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c.awoken && c is MonoBehaviour) Call(c, "OnDestroy", null);
                        c.destroyed = true;
                    }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                foreach (GameObject g in all) { g.destroyed = true; scene.Remove(g); }
                return;
            }
            if (obj is Component comp)
            {
                if (comp is Behaviour b) Disable(b);
                if (comp.awoken && comp is MonoBehaviour) Call(comp, "OnDestroy", null);
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
                return;
            }
            obj.destroyed = true;
        }

        internal static void Collect(GameObject go, Type type, bool includeInactive, List<Component> into)
        {
            if (!includeInactive && !go.activeInHierarchy && !go.isAsset) return;
            foreach (Component c in go.components) if (type.IsInstanceOfType(c) && !c.destroyed) into.Add(c);
            foreach (Transform t in go.transform.children) Collect(t.gameObject, type, includeInactive, into);
        }
        internal static T[] Cast<T>(Component[] cs)
        {
            T[] r = new T[cs.Length];
            for (int i = 0; i < cs.Length; i++) r[i] = (T)(object)cs[i];
            return r;
        }

        /// <summary>Instantiate: clones a whole hierarchy and points references inside it at the clones.</summary>
        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? pos, Quaternion? rot)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return original.MemberwiseCopy();
            Dictionary<object, object> map = new Dictionary<object, object>();
            List<GameObject> sources = new List<GameObject>();
            Hierarchy(source, sources);
            List<GameObject> made = new List<GameObject>();
            bool wasBuilding = buildingAssets;
            buildingAssets = true;
            foreach (GameObject s in sources)
            {
                GameObject g = new GameObject(s == source ? s.name + "(Clone)" : s.name);
                g.isAsset = false;
                g.tag = s.tag; g.layer = s.layer;
                g._activeSelf = s.activeSelf;
                map[s] = g; map[s.transform] = g.transform;
                made.Add(g);
                foreach (Component c in s.components)
                {
                    if (c is Transform || c.destroyed) continue;
                    Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                    n.gameObject = g;
                    g.components.Add(n);
                    map[c] = n;
                }
            }
            buildingAssets = wasBuilding;
            foreach (GameObject s in sources)
            {
                GameObject g = (GameObject)map[s];
                Transform st = s.transform, gt = g.transform;
                gt.localPosition = st.localPosition; gt.localRotation = st.localRotation; gt.localScale = st.localScale;
                if (s != source) gt.SetParent((Transform)map[st.parent], false);
                foreach (Component c in s.components)
                    if (!(c is Transform) && map.TryGetValue(c, out object n)) CopyFields(c, n, map);
            }
            GameObject root = (GameObject)map[source];
            if (parent != null)
            {
                Vector3 wp = source.transform.position; Quaternion wr = source.transform.rotation;
                root.transform.SetParent(parent, false);
                if (worldSpace) { root.transform.position = wp; root.transform.rotation = wr; }
            }
            if (pos.HasValue) root.transform.position = pos.Value;
            if (rot.HasValue) root.transform.rotation = rot.Value;
            scene.AddRange(made);
            if (root.activeInHierarchy) Activate(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }
        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object && map.TryGetValue(v, out object n)) return n;
            if (v is Array a)
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object o in list) copy.Add(Remap(o, map));
                return copy;
            }
            // Any other value is passed on as the same reference, so a field holding a plain
            // serializable class instance is shared between the original and the clone. Unity's
            // Instantiate gives the clone its own copy of such an instance. Arrays and Lists are
            // also copied only one level deep: their elements are remapped when they are scene
            // objects but otherwise are shared too.
            return v;
        }
    }
}
