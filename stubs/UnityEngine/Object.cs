// Stands in for the Unity engine: objects, components, Instantiate and Destroy, as the scripts of src/ use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// == is not overloaded, so a destroyed object still differs from null, whereas Unity's Object
    /// compares equal to null once destroyed.
    /// </summary>
    public class Object
    {
        const BindingFlags fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public string name;

        // Copies the whole hierarchy; references inside it point to the copies, Unity objects outside it stay shared.
        public static T Instantiate<T>(T original) where T : Object
        {
            var clones = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var source = original as GameObject ?? (original as Component).gameObject;
            // The copy keeps the original's name; Unity appends "(Clone)".
            var copy = Clone(source, null, clones);
            copy.transform.localPosition = source.transform.position;
            foreach (var pair in clones)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields(pair.Key, pair.Value, clones);
            }
            Engine.Awake(copy);
            return (T)clones[original];
        }

        public static void Destroy(Object obj)
        {
            // Only a GameObject can be passed: a component fails the cast with
            // InvalidCastException, whereas Unity removes just that component.
            Engine.destroyed.Add((GameObject)obj);
        }

        // Every component of type T on an active object of the scene.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        static GameObject Clone(GameObject source, Transform parent, Dictionary<object, object> clones)
        {
            var copy = new GameObject(source.name, source.transform.GetType()) { active = source.activeSelf };
            copy.transform.parent = parent;
            copy.transform.localPosition = source.transform.localPosition;
            clones[source] = copy;
            clones[source.transform] = copy.transform;
            foreach (var component in source.components.Skip(1))
                clones[component] = copy.Attach(component.GetType());
            foreach (Transform child in source.transform)
                Clone(child.gameObject, copy.transform, clones);
            return copy;
        }

        static void CopyFields(object source, object copy, Dictionary<object, object> clones)
        {
            for (var type = source.GetType(); type != typeof(Component) && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(fields))
                {
                    // Private fields are copied too unless marked [NonSerialized]; Unity copies
                    // only public or [SerializeField] fields, leaving other private fields at
                    // their initial values.
                    if (!field.IsNotSerialized)
                        field.SetValue(copy, Copy(field.GetValue(source), clones));
                }
            }
        }

        // Lists, arrays and [Serializable] values are copied; other references are kept.
        static object Copy(object value, Dictionary<object, object> clones)
        {
            if (value is Object obj)
                return clones.GetValueOrDefault(obj, obj);
            if (value == null || value is string || value is Delegate || value.GetType().IsPrimitive || value.GetType().IsEnum)
                return value;
            var type = value.GetType();
            if (value is Array array)
            {
                var copyArray = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++)
                    copyArray.SetValue(Copy(array.GetValue(i), clones), i);
                return copyArray;
            }
            if (value is IList list)
            {
                var copyList = (IList)Activator.CreateInstance(type);
                foreach (var item in list)
                    copyList.Add(Copy(item, clones));
                return copyList;
            }
            if (!type.IsValueType && !type.IsSerializable)
                return value;
            var copy = RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, copy, clones);
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool destroyed;

        // A component type that is a Transform (RectTransform) becomes the object's transform.
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            var transformType = types.FirstOrDefault(typeof(Transform).IsAssignableFrom) ?? typeof(Transform);
            transform = (Transform)Attach(transformType);
            Engine.objects.Add(this);
            foreach (var type in types.Where(t => t != transformType))
                AddComponent(type);
        }

        public Transform transform { get; }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            Engine.Awake(this);
        }

        public Component AddComponent(Type type)
        {
            var component = Attach(type);
            Engine.Awake(this);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        internal Component Attach(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var component = t.GetComponent<T>();
                if (component != null)
                    return component;
            }
            return default;
        }

        public T GetComponentInChildren<T>()
        {
            if (!gameObject.activeInHierarchy)
                return default;
            var component = GetComponent<T>();
            foreach (Transform child in transform)
            {
                if (component == null)
                    component = child.GetComponentInChildren<T>();
            }
            return component;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add((this, methodName, Engine.time + time));
        }

        // The parameterless method of that name, private too, if the script has one.
        internal void Call(string method)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);
        }
    }

    // No rotation or scale: a position relative to the parent, and the children.
    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                var keep = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = keep;
            }
        }

        public IEnumerator GetEnumerator()
        {
            // Loops run over a copy of the child list, so children may be moved or destroyed
            // during the loop; Unity's enumerator reads the live list by index.
            return children.ToList().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
    }
}
