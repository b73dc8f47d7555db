/*
 * Animates one particle once from Start. It picks a random left or right side, a random horizontal
 * and vertical travel and a random extra size. Then, each frame, it evaluates four curves on
 * normalized time to set the particle's offset, scale and alpha. The coroutine ends once the
 * elapsed time reaches duration. A duration of zero or less skips the loop entirely, and this code
 * does not destroy the object afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UI;

using Random = UnityEngine.Random;
using Image = UnityEngine.UI.Image;

namespace UI
{
    public class OfflineEarningParticle : MonoBehaviour
    {
        [SerializeField]
        private float duration;

        [SerializeField]
        private AnimationCurve xMotionCurve;
        [SerializeField]
        private AnimationCurve yMotionCurve;
        [SerializeField]
        private AnimationCurve alphaCurve;
        [SerializeField]
        private AnimationCurve sizeCurve;

        [SerializeField]
        private Vector2 xMovementRange;
        [SerializeField]
        private Vector2 yMovementRange;

        [SerializeField]
        private Vector2 maxAdditionalSizeRange;

        Image thisImage;
        RectTransform thisRectTransform;

        Vector2 startPosition;
        Vector3 startScale;

        int direction;

        private void Awake()
        {
            thisImage = GetComponent<Image>();
            thisRectTransform = GetComponent<RectTransform>();
        }

        IEnumerator Start()
        {
            // Random.value lies in [0, 1], so either side is about equally likely. Only x is
            // mirrored; y uses its range as given.
            direction = Random.value > 0.5f ? 1 : -1;

            startPosition = thisRectTransform.anchoredPosition;
            startScale = thisRectTransform.localScale;
            float time = 0.0f;
            // Color is a struct, so this is a copy that must be written back to the Image each
            // frame for the alpha to change.
            var color = thisImage.color;

            // Float Random.Range includes both ends, so the x and y of each range vector act as
            // the minimum and maximum.
            float maxAdditionalSize = Random.Range(maxAdditionalSizeRange.x, maxAdditionalSizeRange.y);

            float maxX = Random.Range(xMovementRange.x, xMovementRange.y) * direction;
            float maxY = Random.Range(yMovementRange.x, yMovementRange.y);

            while(time < duration)
            {
                time += Time.deltaTime;
                // Clamp01 holds the curve input at 1 when deltaTime overshoots on the last frame.
                // For example, duration 1 with time 1.02 is evaluated at 1.
                float timeRate = Mathf.Clamp01(time / duration);

                float xPositionRate = xMotionCurve.Evaluate(timeRate);
                float yPositionRate = yMotionCurve.Evaluate(timeRate);
                float alphaRate = alphaCurve.Evaluate(timeRate);
                float sizeRate = sizeCurve.Evaluate(timeRate);

                // The curves give fractions of the chosen travel. With maxX at -80 and a curve
                // value of 0.5, the particle sits 40 units left of its start.
                thisRectTransform.anchoredPosition = startPosition + new Vector2(maxX * xPositionRate, maxY * yPositionRate);
                thisRectTransform.localScale = startScale + Vector3.one * (maxAdditionalSize * sizeRate);
                color.a = alphaRate;
                thisImage.color = color;

                yield return null;
            }
        }
    }
}
