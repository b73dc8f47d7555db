// Stand-in for Unity's object model (UnityEngine): Object with its destroyed-equals-null rule,
// Instantiate and Destroy, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject,
// and the attributes the scripts carry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string objectName = "";

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name;

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Clone(original, parent, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Cloner.Clone(original, parent, (position, rotation));

        /// <summary>Takes effect at the end of the frame, or after t seconds of scaled time.</summary>
        public static void Destroy(Object obj, float t = 0f) => Engine.ScheduleDestroy(obj, t);

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            go.transform.root.gameObject.persistent = true;
        }

        /// <summary>Components of active objects, in creation order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.components.OfType<T>().Where(c => !c.destroyed && (c as Component).gameObject.activeInHierarchy).ToArray();

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool persistent;
        [NonSerialized] internal bool selfActive = true;
        [NonSerialized] private Transform thisTransform;

        public string tag = "Untagged";

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            thisTransform = (Transform)Engine.Attach(this, components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            Engine.objects.Add(this);
            foreach (Type type in components.Where(t => t != typeof(RectTransform) && t != typeof(Transform)))
                AddComponent(type);
        }

        public Transform transform => thisTransform;
        public GameObject gameObject => this;
        public bool activeSelf => selfActive;
        public bool activeInHierarchy => selfActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public bool CompareTag(string otherTag) => tag == otherTag;

        public void SetActive(bool value)
        {
            if (value == selfActive)
                return;
            bool wasActive = activeInHierarchy;
            selfActive = value;
            Engine.OnHierarchyActiveChanged(this, wasActive);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponentInParent<T>() where T : Component
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.GetComponent<T>() is T found)
                    return found;
            return null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, found, includeInactive);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            found.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform.children.ToList())
                Collect(child.gameObject, found, includeInactive);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds what [RequireComponent] asks for first; wakes the component at once on an active object.</summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(required.type) == null)
                    AddComponent(required.type);
            Component component = Engine.Attach(this, type);
            if (activeInHierarchy)
                Engine.Wake(new[] { component });
            return component;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;
        [NonSerialized] internal int order;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public bool CompareTag(string otherTag) => owner.CompareTag(otherTag);
        public T GetComponent<T>() => owner.GetComponent<T>();
        public T GetComponentInParent<T>() where T : Component => owner.GetComponentInParent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool awoken, started, enableCalled;
        private bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy)
                    Engine.SetEnabledState(this, value);
            }
        }

        public bool isActiveAndEnabled => isEnabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs to the first yield at once; logs an error and returns null on an inactive object.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName)
        {
            var method = Engine.FindMethod(GetType(), methodName);
            return Engine.StartCoroutine(this, (IEnumerator)method.Invoke(this, null), methodName);
        }

        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, methodName);


        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type) { this.type = type; }
    }
}
