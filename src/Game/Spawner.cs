using UnityEngine;

using GlobalManagers;
using Utilities;

namespace Game
{
    /// <summary>
    /// Keeps the road ahead of the car filled with donuts, barriers, boosts and drift points from
    /// the object pool, one object a row.
    /// </summary>
    public class Spawner : MonoBehaviour
    {
        public static Spawner instance;

        // The car's transform, which exists while the car is still inactive
        [SerializeField]
        private Transform carTransform;

        [SerializeField]
        private GameObject[] donutPrefabs;

        [SerializeField]
        private GameObject barrierPrefab;

        [SerializeField]
        private GameObject[] boostPrefabs;

        [SerializeField]
        private GameObject driftPointPrefab;

        // Chances of a row's object; a drift point takes what is left
        [SerializeField]
        private float donutChance;

        [SerializeField]
        private float barrierChance;

        [SerializeField]
        private float boostChance;

        // Objects are placed at a random x within this distance from the road centre
        [SerializeField]
        private float roadHalfWidth;

        // Height of the first row
        [SerializeField]
        private float startHeight;

        // How far ahead of the car the road is kept filled
        [SerializeField]
        private float spawnDistance;

        // Distance between rows
        [SerializeField]
        private float rowStep;

        public float CurrentSpawnHeight { get; private set; }

        #region MonoBehaviour callbacks

        private void Awake()
        {
            instance = this;

            CurrentSpawnHeight = startHeight;
        }

        private void Update()
        {
            while (GameManager.CanSpawn && CurrentSpawnHeight < carTransform.position.y + spawnDistance)
            {
                Spawn(GetRandomPrefab());
                CurrentSpawnHeight += rowStep;
            }
        }

        #endregion

        private GameObject GetRandomPrefab()
        {
            float value = Random.value;

            if (value < donutChance)
                return donutPrefabs[Random.Range(0, donutPrefabs.Length)];

            if (value < donutChance + barrierChance)
                return barrierPrefab;

            if (value < donutChance + barrierChance + boostChance)
                return boostPrefabs[Random.Range(0, boostPrefabs.Length)];

            return driftPointPrefab;
        }

        private void Spawn(GameObject prefab)
        {
            GameObject spawnedObject = ObjectPool.instance.GetPooledObject(prefab);

            // Placed before activation, so OnEnable already sees the new position.
            spawnedObject.transform.position = new Vector3(Random.Range(-roadHalfWidth, roadHalfWidth), CurrentSpawnHeight, 0f);
            spawnedObject.SetActive(true);
        }
    }
}
