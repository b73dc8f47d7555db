using System.Collections.Generic;
using UnityEngine;

namespace Utilities
{
    /// <summary>
    /// Reuses instances per prefab. An object is free while it is inactive, so users deactivate
    /// it to give it back.
    /// </summary>
    public class ObjectPool : MonoBehaviour
    {
        public static ObjectPool instance;

        private Dictionary<GameObject, List<GameObject>> pooledObjects;

        private void Awake()
        {
            instance = this;

            pooledObjects = new Dictionary<GameObject, List<GameObject>>();
        }

        /// <summary>
        /// Always returns an inactive object; the caller activates it.
        /// </summary>
        public GameObject GetPooledObject(GameObject prefab)
        {
            List<GameObject> objects;
            if (!pooledObjects.TryGetValue(prefab, out objects))
            {
                objects = new List<GameObject>();
                pooledObjects.Add(prefab, objects);
            }

            foreach (GameObject pooledObject in objects)
                if (!pooledObject.activeSelf)
                    return pooledObject;

            GameObject newObject = Instantiate(prefab, transform);
            newObject.SetActive(false);
            objects.Add(newObject);

            return newObject;
        }
    }
}
