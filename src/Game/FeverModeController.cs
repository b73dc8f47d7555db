using System;
using System.Collections;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Counts perfect donuts in a row and starts fever mode when the combo is full.
    /// </summary>
    public class FeverModeController : MonoBehaviour
    {
        public static Action onFeverModeStart;
        public static Action onFeverModePreEnd;
        public static Action onFeverModeEnd;
        public static Action<int> onPerfectComboUpdate;

        // Perfect donuts in a row that start fever mode
        [SerializeField]
        private int comboSize;

        [SerializeField]
        private float duration;

        // Time before the end when onFeverModePreEnd is raised
        [SerializeField]
        private float preEndTime;

        private int perfectCombo;
        private bool isFeverMode;

        #region MonoBehaviour callbacks

        private void Start()
        {
            // GameManager clears the events in its Awake, so the subscription waits for Start.
            DonutController.onDonutComplete += OnDonutComplete;
        }

        #endregion

        private void OnDonutComplete(bool isPerfect)
        {
            // Donuts during fever mode neither count nor start it again.
            if (isFeverMode)
                return;

            perfectCombo = isPerfect ? perfectCombo + 1 : 0;

            if (onPerfectComboUpdate != null)
                onPerfectComboUpdate(perfectCombo);

            if (perfectCombo >= comboSize)
                StartCoroutine(FeverModeCoroutine());
        }

        private IEnumerator FeverModeCoroutine()
        {
            isFeverMode = true;

            if (onFeverModeStart != null)
                onFeverModeStart();

            yield return new WaitForSeconds(duration - preEndTime);

            if (onFeverModePreEnd != null)
                onFeverModePreEnd();

            yield return new WaitForSeconds(preEndTime);

            isFeverMode = false;
            perfectCombo = 0;

            if (onPerfectComboUpdate != null)
                onPerfectComboUpdate(perfectCombo);

            if (onFeverModeEnd != null)
                onFeverModeEnd();
        }
    }
}
