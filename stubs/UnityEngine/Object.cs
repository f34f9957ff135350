// Stand-in for the Unity engine (UnityEngine): objects, components, the transform hierarchy,
// Instantiate/Destroy and the lifecycle messages. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Num = System.Numerics;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        [NonSerialized] internal bool destroyed;

        // A destroyed object compares equal to null, as in Unity.
        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object other ? this == other : o == null && IsNull(this); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Every overload casts the original to GameObject, so instantiating a component or any
        /// other asset throws here, whereas Unity clones any Object.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object { return (T)(Object)Engine.Copy((GameObject)(Object)original, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)(Object)Engine.Copy((GameObject)(Object)original, parent, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)(Object)Engine.Copy((GameObject)(Object)original, null, Tuple.Create(position, rotation));
        }

        public static void Destroy(Object obj, float t = 0f) { Engine.destroys.Add(Tuple.Create(obj, Time.now + t)); }
        /// <summary>
        /// This does nothing in this stub; Engine.Clear removes every object anyway.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static Object FindObjectOfType(Type type) { return Engine.ActiveComponents().FirstOrDefault(type.IsInstanceOfType); }
        public static T[] FindObjectsOfType<T>() where T : class { return Engine.ActiveComponents().OfType<T>().ToArray(); }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        [NonSerialized] bool active = true;
        public bool activeSelf { get { return active; } }
        [NonSerialized] internal List<Component> components = new List<Component>();
        public Transform transform { get { return (Transform)components[0]; } }

        /// <summary>
        /// Only RectTransform is honoured here; any other type passed is ignored, whereas Unity
        /// adds a component of each given type.
        /// </summary>
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            Attach(types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy { get { return !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public bool CompareTag(string t) { return tag == t; }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        /// <summary>
        /// RequireComponent has no effect in this stub, so no required component is added, unlike
        /// Unity.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            T c = (T)Activator.CreateInstance(typeof(T), true);
            Attach(c);
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>() where T : class { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() where T : class { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() where T : class { return transform.GetComponentInChildren<T>(); }

        public void SetActive(bool value)
        {
            if (active == value) return;
            List<GameObject> before = transform.Tree().Where(g => g.activeInHierarchy).ToList();
            active = value;
            if (value) {
                foreach (GameObject g in transform.Tree())
                    if (g.activeInHierarchy) foreach (Component c in g.components.ToList()) Engine.Wake(c);
            } else {
                foreach (GameObject g in before) foreach (Component c in g.components.ToList()) Engine.Sleep(c);
            }
        }

        /// <summary>
        /// Only an exact name is matched here, whereas Unity also accepts a path with '/'
        /// separators.
        /// </summary>
        public static GameObject Find(string name) { return Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy); }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;
        public GameObject gameObject { get { return owner; } internal set { owner = value; } }
        public Transform transform { get { return owner.transform; } }
        public bool CompareTag(string t) { return owner.CompareTag(t); }
        public T GetComponent<T>() where T : class { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : class { return transform.GetComponentInChildren<T>(); }
        public T GetComponentInParent<T>() where T : class
        {
            for (Transform t = transform; t != null; t = t.parent) {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return null;
        }
    }

    public class Behaviour : Component
    {
        bool enabledSelf = true;
        public bool enabled {
            get { return enabledSelf; }
            set {
                if (enabledSelf == value) return;
                bool was = isActiveAndEnabled;
                enabledSelf = value;
                if (was != isActiveAndEnabled && this is MonoBehaviour mb && mb.awoken) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled { get { return enabledSelf && gameObject.activeInHierarchy; } }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        [NonSerialized] Transform parentTransform;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        /// <summary>
        /// This keeps the local values, so the world pose changes with the new parent, whereas
        /// Unity's parent setter keeps the world position and rotation.
        /// </summary>
        public Transform parent {
            get { return parentTransform; }
            set {
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
            }
        }

        internal Num.Matrix4x4 World {
            get {
                Num.Matrix4x4 local = Num.Matrix4x4.CreateScale(localScale.N) * Num.Matrix4x4.CreateFromQuaternion(localRotation.N) * Num.Matrix4x4.CreateTranslation(localPosition.N);
                return parent == null ? local : local * parent.World;
            }
        }
        public Matrix4x4 localToWorldMatrix { get { return new Matrix4x4 { m = World }; } }

        public Vector3 position {
            get { return Vector3.From(World.Translation); }
            set {
                if (parent == null) { localPosition = value; return; }
                Num.Matrix4x4.Invert(parent.World, out Num.Matrix4x4 inv);
                localPosition = Vector3.From(Num.Vector3.Transform(value.N, inv));
            }
        }
        public Quaternion rotation {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }
        public Vector3 lossyScale { get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); } }
        public Vector3 TransformPoint(Vector3 p) { return Vector3.From(Num.Vector3.Transform(p.N, World)); }

        /// <summary>
        /// Only direct children are matched by exact name here, whereas Unity also accepts a path
        /// such as "a/b".
        /// </summary>
        public Transform Find(string n) { return children.FirstOrDefault(c => c.gameObject.name == n); }

        internal IEnumerable<GameObject> Tree()
        {
            yield return gameObject;
            foreach (Transform c in children.ToList()) foreach (GameObject g in c.Tree()) yield return g;
        }

        public new T GetComponentInChildren<T>() where T : class
        {
            return Tree().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
        }
    }

    public class RectTransform : Transform { }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;
        [NonSerialized] internal List<Coroutine> routines = new List<Coroutine>();

        public static void print(object message) { Console.WriteLine(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Engine.Method(GetType(), methodName);
            return StartCoroutine((IEnumerator)m.Invoke(this, null), methodName);
        }

        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine { routine = routine, methodName = methodName };
            routines.Add(c);
            Engine.Resume(this, c);
            return c;
        }

        public void StopCoroutine(string methodName) { foreach (Coroutine c in routines.Where(r => r.methodName == methodName).ToList()) c.Stop(this); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(this); }
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal double resumeAt;
        internal Coroutine then;
        internal void Stop(MonoBehaviour owner)
        {
            done = true;
            owner.routines.Remove(this);
            if (then != null) then.resumeAt = Time.now;
        }
    }

    public static class Time
    {
        internal static double now;
        public static float time { get { return (float)now; } }
        /// <summary>
        /// Always 0.02 here, whereas Unity gives the measured time of the last frame.
        /// </summary>
        public static float deltaTime { get { return fixedDeltaTime; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
