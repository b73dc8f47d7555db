using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The car's magnet field: while it is on, dollars inside it are drawn toward the car.
    /// </summary>
    public class MagnetController : MonoBehaviour
    {
        // How long the field stays on after Enable
        [SerializeField]
        private float duration;

        // Speed at which dollars are drawn in, in units per second
        [SerializeField]
        private float pullSpeed;

        private readonly List<Transform> dollars = new List<Transform>();

        #region MonoBehaviour callbacks

        private void Update()
        {
            for (int i = dollars.Count - 1; i >= 0; i--)
            {
                // A picked dollar disables itself after its fade, which ends the pull.
                if (!dollars[i].gameObject.activeInHierarchy)
                {
                    dollars.RemoveAt(i);
                    continue;
                }

                dollars[i].position = Vector3.MoveTowards(dollars[i].position, transform.position, pullSpeed * Time.deltaTime);
            }
        }

        private void OnDisable()
        {
            dollars.Clear();
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.GetComponent<DollarController>() != null)
                dollars.Add(other.gameObject.transform);
        }

        #endregion

        public void Enable()
        {
            gameObject.SetActive(true);
            StartCoroutine(DisableCoroutine());
        }

        private IEnumerator DisableCoroutine()
        {
            yield return new WaitForSeconds(duration);
            gameObject.SetActive(false);
        }
    }
}
