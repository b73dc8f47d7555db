using System.Collections;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// Shows the multiplier text while a multiplier boost is active; GameCurrencyManager clears
    /// IsPerformingEffect when the multiplier ends.
    /// </summary>
    public class CurrencyMultiplierTextEffect : MonoBehaviour
    {
        public static CurrencyMultiplierTextEffect instance;

        [SerializeField] private GameObject multiplierText;

        public bool IsPerformingEffect { get; set; }

        private void Awake()
        {
            instance = this;
        }

        public void ApplyEffect()
        {
            IsPerformingEffect = true;
            StartCoroutine(EffectCoroutine());
        }

        private IEnumerator EffectCoroutine()
        {
            multiplierText.SetActive(true);

            while (IsPerformingEffect)
                yield return null;

            multiplierText.SetActive(false);
        }
    }
}
