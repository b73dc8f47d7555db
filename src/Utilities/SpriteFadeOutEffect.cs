using System.Collections;
using UnityEngine;

namespace Utilities
{
    /// <summary>
    /// Fades the sprite out and then disables the object; the alpha comes back on the next enable,
    /// so a pooled pickup can be reused.
    /// </summary>
    [RequireComponent(typeof(SpriteRenderer))]
    public class SpriteFadeOutEffect : MonoBehaviour
    {
        [SerializeField]
        private float duration;

        // Used instead of duration when the effect is applied with isQuickFade
        [SerializeField]
        private float quickDuration;

        private SpriteRenderer thisSpriteRenderer;
        private Color startColor;

        #region MonoBehaviour callbacks

        private void Awake()
        {
            thisSpriteRenderer = GetComponent<SpriteRenderer>();
            startColor = thisSpriteRenderer.color;
        }

        private void OnEnable()
        {
            thisSpriteRenderer.color = startColor;
        }

        #endregion

        public void ApplyEffect(bool isQuickFade = false)
        {
            StartCoroutine(FadeOutCoroutine(isQuickFade ? quickDuration : duration));
        }

        private IEnumerator FadeOutCoroutine(float fadeDuration)
        {
            Color color = startColor;
            float time = 0f;

            // With a duration of 0 the loop never runs and the object is disabled at once.
            while (time < fadeDuration)
            {
                time += Time.deltaTime;
                color.a = Mathf.Lerp(startColor.a, 0f, time / fadeDuration);
                thisSpriteRenderer.color = color;

                yield return null;
            }

            gameObject.SetActive(false);
        }
    }
}
