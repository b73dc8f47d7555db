/*
 * Plays a one-shot floating text animation on a TextMeshPro label, then hides the label.
 * ApplyEffect sets the text, colour and start position, then starts EffectCoroutine. Each frame
 * the coroutine reads two curves at normalised time to set alpha and scale, and moves the label by
 * moveSpeed. When animationDuration has elapsed the GameObject is deactivated, not destroyed.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using System;

namespace UI
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class TextEffectController : MonoBehaviour
    {
        [SerializeField]
        private AnimationCurve alphaAnimationCurve = default;

        [SerializeField]
        private AnimationCurve sizeAnimationCurve = default;

        [SerializeField]
        private float maxSize = default;

        [SerializeField]
        private float animationDuration = default;

        [SerializeField]
        private Vector2 moveSpeed = default;

        [SerializeField]
        private Vector2 startPosition = default;

        private RectTransform thisTransform;
        private TextMeshProUGUI thisText;

        void Awake()
        {
            thisTransform = GetComponent<RectTransform>();
            thisText = GetComponent<TextMeshProUGUI>();
        }

        /// <summary>
        /// Text, colour and position are set even when the object is inactive, but the animation
        /// only starts if it is active in the hierarchy, because StartCoroutine needs an active
        /// object. Any exception thrown during setup is swallowed and no effect plays.
        /// </summary>
        public void ApplyEffect(string text, Color color)
        {
            try
            {
                thisText.text = text;
                thisText.color = color;
                thisTransform.anchoredPosition = startPosition;
                if (gameObject.activeInHierarchy)
                {
                    StartCoroutine(EffectCoroutine());
                }
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// The colour is captured once at the start and only its alpha is rewritten, so the RGB
        /// passed to ApplyEffect is kept. If animationDuration is zero or less, the loop never runs
        /// and the label is hidden at once.
        /// </summary>
        IEnumerator EffectCoroutine()
        {
            float time = 0;
            Color tempColor = thisText.color;

            while (time < animationDuration)
            {
                // Example: with a duration of 2 and time 1, timeRate is 0.5. A size curve value of
                // 0.8 with maxSize 1.5 gives a scale of 1.2.
                float timeRate = Mathf.Clamp01(time / animationDuration);

                tempColor.a = alphaAnimationCurve.Evaluate(timeRate);
                float size = sizeAnimationCurve.Evaluate(timeRate) * maxSize;

                thisText.color = tempColor;
                thisTransform.localScale = new Vector2(size, size);
                thisTransform.anchoredPosition += moveSpeed * Time.deltaTime;

                // Time is advanced after the frame is drawn, so the last sampled rate stays below
                // 1. The curves' final keys may therefore not be applied before the object is
                // deactivated.
                time += Time.deltaTime;
                yield return null;
            }

            gameObject.SetActive(false);
        }
    }
}
