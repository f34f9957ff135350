// Stand-in for the Unity engine (UnityEngine): the player loop. Engine.Clear and Engine.Run are
// this stand-in's own host API, in place of the Unity player that would load a scene and run it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Tuple<Object, double>> destroys = new List<Tuple<Object, double>>();
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        // Removes every object, resets time, physics and the navmesh.
        public static void Clear()
        {
            foreach (GameObject g in objects.ToList()) Kill(g);
            objects.Clear();
            destroys.Clear();
            Time.now = 0;
            PhysicsWorld.Clear();
            NavMesh.datas.Clear();
        }

        // Runs whole frames of 0.02 s for the given time.
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Time.fixedDeltaTime); i++) Frame();
        }

        /// <summary>
        /// Each frame here is exactly one fixed step of 0.02 s, so FixedUpdate and Update each run
        /// once per frame, whereas Unity runs FixedUpdate zero or more times per frame depending on
        /// elapsed time.
        /// </summary>
        public static void Frame()
        {
            Time.now += Time.fixedDeltaTime;
            List<MonoBehaviour> pending;
            while ((pending = Behaviours(false)).Count > 0) {
                foreach (MonoBehaviour b in pending) {
                    if (b.started || !b.isActiveAndEnabled || b.destroyed) continue;
                    b.started = true;
                    Send(b, "Start");
                }
            }
            Call("FixedUpdate");
            PhysicsWorld.Step();
            Call("Update");
            foreach (NavMeshAgent agent in ActiveComponents().OfType<NavMeshAgent>().ToList()) agent.Step();
            foreach (MonoBehaviour b in ActiveComponents().OfType<MonoBehaviour>().ToList())
                foreach (Coroutine c in b.routines.ToList())
                    if (!c.done && !b.destroyed && Time.now >= c.resumeAt) Resume(b, c);
            Call("LateUpdate");
            foreach (Tuple<Object, double> d in destroys.ToList()) {
                if (Time.now < d.Item2 - 1e-4) continue;
                destroys.Remove(d);
                Kill(d.Item1);
            }
        }

        static List<MonoBehaviour> Behaviours(bool started)
        {
            return ActiveComponents().OfType<MonoBehaviour>().Where(b => b.enabled && b.started == started).ToList();
        }

        static void Call(string message)
        {
            foreach (MonoBehaviour b in Behaviours(true)) if (b.isActiveAndEnabled && !b.destroyed) Send(b, message);
        }

        internal static IEnumerable<Component> ActiveComponents()
        {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList();
        }

        // Finds a message by name, private ones and those of base classes too.
        internal static MethodInfo Method(Type type, string name, int args = 0)
        {
            string key = type.FullName + "." + name + args;
            if (!methods.TryGetValue(key, out MethodInfo m)) {
                for (Type t = type; m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
                methods[key] = m;
            }
            return m;
        }

        // Like Unity, an exception in a script is logged and the frame goes on.
        internal static object Send(Component c, string message, params object[] args)
        {
            MethodInfo m = Method(c.GetType(), message, args.Length);
            if (m == null) return null;
            try {
                return m.Invoke(c, args);
            } catch (TargetInvocationException e) {
                Console.Error.WriteLine(e.InnerException);
                return null;
            }
        }

        internal static void Resume(MonoBehaviour owner, Coroutine c)
        {
            bool more;
            try {
                more = c.routine.MoveNext();
            } catch (Exception e) {
                Console.Error.WriteLine(e);
                more = false;
            }
            if (!more) {
                c.Stop(owner);
                return;
            }
            object y = c.routine.Current;
            if (y is WaitForSeconds w) {
                c.resumeAt = Time.now + w.seconds - 1e-4;
            } else if (y is Coroutine inner) {
                c.resumeAt = double.MaxValue;
                inner.then = c;
            } else {
                c.resumeAt = Time.now + Time.fixedDeltaTime / 2;
            }
        }

        internal static void Wake(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null || b.destroyed) return;
            if (!b.awoken) {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.isActiveAndEnabled) Send(b, "OnEnable");
        }

        internal static void Sleep(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null || !b.awoken) return;
            if (b.enabled) Send(b, "OnDisable");
            foreach (Coroutine r in b.routines.ToList()) r.Stop(b);
        }

        /// <summary>
        /// No OnDestroy message is sent here, whereas Unity sends OnDestroy to scripts that were
        /// awoken before they are destroyed.
        /// </summary>
        static void Kill(Object o)
        {
            if (o == null) return;
            if (o is Component c) {
                if (c.gameObject.activeInHierarchy) Sleep(c);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            GameObject root = (GameObject)o;
            foreach (GameObject g in root.transform.Tree().ToList()) {
                if (g.activeInHierarchy) foreach (Component x in g.components) Sleep(x);
                foreach (Component x in g.components) x.destroyed = true;
                g.destroyed = true;
                objects.Remove(g);
            }
            root.transform.parent = null;
        }

        // Instantiate: a deep copy of the hierarchy whose fields that point into it point to the copy.
        internal static GameObject Copy(GameObject original, Transform parent, Tuple<Vector3, Quaternion> pose)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = Clone(original, map);
            foreach (KeyValuePair<Object, Object> pair in map)
                for (Type t = pair.Key.GetType(); pair.Key is Component && t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if ((f.Attributes & FieldAttributes.NotSerialized) == 0) f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
            copy.name = original.name + "(Clone)";
            copy.transform.parent = parent;
            if (pose != null) {
                copy.transform.position = pose.Item1;
                copy.transform.rotation = pose.Item2;
            }
            foreach (GameObject g in copy.transform.Tree().ToList())
                if (g.activeInHierarchy) foreach (Component c in g.components.ToList()) Wake(c);
            return copy;
        }

        static GameObject Clone(GameObject o, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(o.name, o.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            g.tag = o.tag;
            if (!o.activeSelf) g.SetActive(false);
            map[o] = g;
            map[o.transform] = g.transform;
            foreach (Component c in o.components.Skip(1)) {
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                map[c] = n;
            }
            foreach (Transform child in o.transform.children) Clone(child.gameObject, map).transform.parent = g.transform;
            return g;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object m)) return m;
            if (value is Array a) {
                Array n = (Array)a.Clone();
                for (int i = 0; i < n.Length; i++) n.SetValue(Remap(n.GetValue(i), map), i);
                return n;
            }
            return value;
        }
    }
}
