// Stand-in for Unity's Instantiate (UnityEngine): clones a hierarchy, copies the serialized fields
// and points references that lead inside the original hierarchy at their clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static T Clone<T>(T original, Transform parent, (Vector3 position, Quaternion rotation)? pose) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyHierarchy(source, map);
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
                CopyFields(pair.Key, pair.Value, map);

            copy.name = source.name + "(Clone)";
            bool wasBuilding = Engine.building;
            Engine.building = true;
            copy.transform.SetParent(parent, false);
            if (parent == null)
            {
                copy.transform.position = source.transform.position;
                copy.transform.eulerAngles = source.transform.eulerAngles;
            }
            if (pose.HasValue)
            {
                copy.transform.position = pose.Value.position;
                copy.transform.rotation = pose.Value.rotation;
            }
            Engine.building = wasBuilding;
            if (copy.activeInHierarchy)
                Engine.Wake(copy.GetComponentsInChildren<Component>(true));
            return (T)map[original];
        }

        private static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.tag = source.tag;
            copy.selfActive = source.selfActive;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components.Where(c => !(c is Transform)))
                map[component] = Engine.Attach(copy, component.GetType());
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyHierarchy(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Scripts keep their public and [SerializeField] fields, as Unity serializes them; the
        /// stand-in's own components keep every field but the engine's bookkeeping. Events
        /// (delegates) are not serialized, so clones start without listeners.
        /// </summary>
        private static void CopyFields(Object source, Object copy, Dictionary<Object, Object> map)
        {
            for (Type type = source.GetType(); type != typeof(Object); type = type.BaseType)
            {
                bool isScript = type.Assembly != typeof(Cloner).Assembly;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute)) || field.IsInitOnly || typeof(Delegate).IsAssignableFrom(field.FieldType))
                        continue;
                    if (isScript && !field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
                        continue;
                    field.SetValue(copy, Remap(field.GetValue(source), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object reference:
                    return map.TryGetValue(reference, out Object clone) ? clone : reference;
                case UnityEvent unityEvent:
                    return unityEvent.Copy(target => target is Object o && map.TryGetValue(o, out Object c) ? c : target);
                case Array array when typeof(Object).IsAssignableFrom(array.GetType().GetElementType()):
                    var copy = (Array)array.Clone();
                    for (int i = 0; i < copy.Length; i++)
                        copy.SetValue(Remap(copy.GetValue(i), map), i);
                    return copy;
                default:
                    return value;
            }
        }
    }
}
