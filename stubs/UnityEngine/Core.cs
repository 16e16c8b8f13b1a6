// Stand-in for the Unity engine, not Unity itself: objects, components, the hierarchy and Instantiate,
// with the members that the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        static int count;
        internal readonly int id = ++count;
        string objectName;
        public virtual string name { get => objectName; set => objectName = value; }

        /// <summary>
        /// Copies original's whole hierarchy. Each component of the copy is a new instance that gets the
        /// public and [SerializeField] fields of its original; references into the hierarchy point at the copies.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            // original as GameObject gives null when T is a component, so a component cannot be
            // passed here, unlike Unity, which copies the component's whole object and returns the
            // copied component.
            var copy = Shell(original as GameObject, map);
            foreach (var pair in map)
                if (pair.Key is Component from)
                    foreach (var field in Serialized(from.GetType())) field.SetValue(pair.Value, Map(field.GetValue(from), map));
            copy.transform.parentTransform = null;
            copy.name += "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            // Only OnEnable is sent. Unity also calls Awake on each active script of a new copy
            // before OnEnable, but this stub never calls Awake.
            if (copy.activeSelf) copy.Notify("OnEnable");
            return copy as T;
        }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();

        static GameObject Shell(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name, original.transform.GetType()) { tag = original.tag, layer = original.layer };
            copy.activeSelf = original.activeSelf;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var c in original.components)
                if (c != original.transform) map[c] = copy.AddComponent(c.GetType());
            foreach (var child in original.transform.children) Shell(child.gameObject, map);
            return copy;
        }

        static object Map(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out var copy)) return copy;
            if (value is Array array)
            {
                var items = (Array)array.Clone();
                for (int i = 0; i < items.Length; i++) items.SetValue(Map(items.GetValue(i), map), i);
                return items;
            }
            if (value is IList list)
            {
                var items = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) items.Add(Map(item, map));
                return items;
            }
            // Any other reference, such as an instance of a plain [Serializable] class, is shared
            // with the original here, while Unity's serialization gives the copy its own instance.
            return value;
        }

        static readonly Dictionary<Type, List<FieldInfo>> serialized = new Dictionary<Type, List<FieldInfo>>();

        /// <summary>The fields the inspector keeps: public or [SerializeField] ones, and the engine's own.</summary>
        internal static List<FieldInfo> Serialized(Type type)
        {
            if (serialized.TryGetValue(type, out var fields)) return fields;
            fields = new List<FieldInfo>();
            for (var t = type; t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Object).Assembly) && !f.IsNotSerialized)
                        fields.Add(f);
            return serialized[type] = fields;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>A Transform type among components becomes the transform.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            var transformType = components.FirstOrDefault(typeof(Transform).IsAssignableFrom) ?? typeof(Transform);
            transform = (Transform)AddComponent(transformType);
            foreach (var type in components) if (type != transformType) AddComponent(type);
            Host.objects.Add(this);
        }

        /// <summary>
        /// A tag that no active object carries gives null here, defined or not, while Unity throws
        /// for a tag that is not in its tag list.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Host.objects.Find(g => g.tag == tag && g.activeInHierarchy);

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T found) return found;
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>A serialized List field left null becomes an empty list, as the inspector makes it.</summary>
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            foreach (var f in Serialized(type))
                if (f.GetValue(c) == null && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
            components.Add(c);
            return c;
        }

        public void SetActive(bool value)
        {
            if (value == activeSelf) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) Notify(value ? "OnEnable" : "OnDisable");
        }

        internal void Notify(string message)
        {
            foreach (var c in components.ToArray()) if (c is MonoBehaviour b && b.enabled) b.Send(message);
            foreach (var child in transform.children.ToArray()) if (child.gameObject.activeSelf) child.gameObject.Notify(message);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    /// <summary>Positions add up through the parents; a parent's rotation and scale are not applied to its children.</summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Transform parent => parentTransform;
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;
        public Transform GetChild(int index) => children[index];
        public void Rotate(Vector3 eulers) => rotation = rotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) position = world;
        }
    }

    public class RectTransform : Transform { }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public void StartCoroutine(string methodName) => Host.Run(this, (IEnumerator)Send(methodName));

        /// <summary>Calls the named method if the script has it; an exception is logged, as Unity does, and play goes on.</summary>
        internal object Send(string message, params object[] arguments)
        {
            var key = (GetType(), message);
            if (!methods.TryGetValue(key, out var method))
                methods[key] = method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) return null;
            try { return method.Invoke(this, arguments.Length == 0 ? null : arguments); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); return null; }
        }
    }
}
