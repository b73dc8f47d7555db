/*
 * Plays the effect sound once, then spawns a random number of particle prefabs under this
 * RectTransform, one per frame, each at a random point inside spawnArea.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace UI
{
    public class OfflineEarningsEmitter : MonoBehaviour
    {
        [SerializeField]
        private GameObject particlePrefab;

        [SerializeField]
        //Min x, Max x, Min y, Max y
        private Vector4 spawnArea;

        [SerializeField]
        private Vector2Int spawnCountRange;

        [SerializeField]
        private AudioClip effectAudioClip;

        RectTransform thisRectTransform;

        private void Awake()
        {
            thisRectTransform = GetComponent<RectTransform>();
        }

        private IEnumerator Start()
        {
            // The int overload excludes the maximum, so a range of (5, 10) yields 5 to 9
            // particles. Equal ends give exactly that count.
            int spawnCount = Random.Range(spawnCountRange.x, spawnCountRange.y);

            GlobalManagers.AudioManager.instance.PlayOneShot(effectAudioClip, 1.0f);
            for (int i = 0; i < spawnCount; i++)
            {
                Vector3 spawnPosition = new Vector3(Random.Range(spawnArea.x, spawnArea.y), Random.Range(spawnArea.z, spawnArea.w), 0.0f);
                // Instantiate takes this point as a world position. Setting anchoredPosition next
                // makes the same numbers count in the parent's anchor space instead.
                var newParticle = Instantiate(particlePrefab, spawnPosition, Quaternion.identity, thisRectTransform).GetComponent<RectTransform>();
                newParticle.anchoredPosition = spawnPosition;

                yield return null;
            }
        }
    }
}
