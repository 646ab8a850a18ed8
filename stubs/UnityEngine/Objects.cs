// Plain stand-in for the Unity engine: objects, game objects, components and transforms.
// Awake runs when a component joins an active scene object, or when its object first becomes
// active; Instantiate copies a whole hierarchy with its public fields, as the Inspector keeps them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

#pragma warning disable 660, 661
namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        /// <summary>A destroyed object compares equal to null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>Removed at the end of the frame, after OnDestroy.</summary>
        public static void Destroy(Object obj) => Engine.destroyQueue.Add(obj);

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            var found = new List<T>();
            foreach (GameObject g in Engine.Live())
                foreach (Component c in g.components)
                    if (c is T t) found.Add(t);
            return found.ToArray();
        }

        /// <summary>Copies the original's whole hierarchy, then wakes the copies.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Only a game object or component can be cloned. Any other Object, such as a Texture,
            // fails this cast and throws, where Unity also clones assets.
            GameObject source = original is Component oc ? oc.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<object, object>();
            var pairs = new List<Component>();
            GameObject copy = CopyTree(source, null, map, pairs);
            copy.name = source.name + "(Clone)";
            foreach (Component from in pairs) CopyFields(from, map[from], map);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.Wake();
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map, List<Component> pairs)
        {
            var copy = new GameObject(source.name) { layer = source.layer };
            copy.active = source.activeSelf;
            copy.transform.parentTransform = parent;
            parent?.children.Add(copy.transform);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(n);
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                if (c is Collider col) ((Collider)n).enabled = col.enabled;
                map[c] = n;
                pairs.Add(c);
            }
            foreach (Transform child in source.transform.children) CopyTree(child.gameObject, copy.transform, map, pairs);
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            // Only public fields that are not readonly are copied. Unity also copies private
            // fields marked SerializeField, and it does not copy public fields marked
            // NonSerialized.
            foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                if (!f.IsInitOnly) f.SetValue(to, Clone(f.GetValue(from), map));
        }

        /// <summary>Arrays, lists and [Serializable] classes are copied deep; references into the
        /// copied hierarchy point at the copies; anything else is shared.</summary>
        static object Clone(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type t = value.GetType();
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Clone(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(Clone(item, map));
                return copy;
            }
            if (!t.IsValueType && t.IsSerializable && !(value is string))
            {
                object copy = Activator.CreateInstance(t);
                CopyFields(value, copy, map);
                return copy;
            }
            // A value of any other kind, such as a dictionary, is shared with the original. In
            // Unity a field it does not serialize keeps its own initial value in the copy.
            return value;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool asset;
        public int layer;

        /// <summary>A new game object stands in the scene, active, at the origin.</summary>
        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool InScene => !destroyed && !transform.root.gameObject.asset;

        public void SetActive(bool value)
        {
            active = value;
            if (value) Wake();
        }

        internal void Attach(Component c)
        {
            c.attachedTo = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            Attach(c);
            if (activeInHierarchy && InScene && c is MonoBehaviour m) Engine.Awake(m);
            return c;
        }

        /// <summary>Awake, once, for every behaviour now active in this hierarchy.</summary>
        internal void Wake()
        {
            if (!activeInHierarchy || !InScene) return;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour m && !m.awoken) Engine.Awake(m);
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Wake();
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default;
        }

        public T GetComponentInParent<T>()
        {
            // Inactive game objects are searched too. Unity's GetComponentInParent without
            // includeInactive passes over them.
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>Self first, then children, depth first; inactive objects only when includeInactive.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return default;
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in transform.children)
            {
                found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            if (!includeInactive && !activeInHierarchy) return found.ToArray();
            foreach (Component c in components)
                if (c is T t) found.Add(t);
            foreach (Transform child in transform.children)
                found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject attachedTo;
        public GameObject gameObject => attachedTo;
        public Transform transform => attachedTo.transform;
        public override string name { get => attachedTo.name; set => attachedTo.name = value; }
        public T GetComponent<T>() => attachedTo.GetComponent<T>();
        public T GetComponentInParent<T>() => attachedTo.GetComponentInParent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => attachedTo.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => attachedTo.GetComponentsInChildren<T>(includeInactive);
    }

    /// <summary>Position and rotation relative to the parent; scale is ignored.</summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        /// <summary>Setting the parent keeps the world position and rotation, as in Unity.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
                gameObject.Wake();
            }
        }

        public Transform root => parentTransform == null ? this : parentTransform.root;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
            set => localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    /// <summary>Message methods (Awake, Start, Update, ...) are found by name and may be private.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, next = Time.time + time, rate = repeatRate });
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int readyFrame;
        internal float readyTime;
        internal Coroutine waitingFor;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        /// <summary>The engine's console: standard error, so a host's own output stays apart.</summary>
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// The bounds are dropped, while Unity keeps them as min and max fields. In neither does
        /// the attribute clamp a field's value at run time.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }
}
