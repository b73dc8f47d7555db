/*
 * Builds one rank card per RankManager entry when enabled, and destroys and clears the cards when
 * disabled, so each opening starts fresh. One frame later it scrolls toward the selected car,
 * unless that index is 24 or more. Cards call ClosePanel, which loads the chosen car from
 * PlayerPrefs into RankManager, refreshes UIManager's car sprite, and invokes the close button's
 * onClick so that button's own handlers do the closing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UI;
using GlobalManagers;

namespace UI
{
    public class RanksScreenController : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; RankUIElementController.SelectCar reaches the screen through it.
        /// </summary>
        public static RanksScreenController instance = null;

        [SerializeField]
        private Scrollbar ranksScrollbar = null;
        [SerializeField]
        private RectTransform ranksParent = null;
        [SerializeField]
        private RankUIElementController rankElementPrefab = null;
        [SerializeField]
        private Button closeButton = null;

        List<GameObject> rankElements;

        private void Awake()
        {
            instance = this;
            rankElements = new List<GameObject>();
        }

        private void OnEnable()
        {
            var ranksSettings = RankManager.instance.RanksSettings;
            for (int i = 0; i < ranksSettings.Count; i++)
            {
                var rankSettings = ranksSettings[i];
                var rankElement = Instantiate(rankElementPrefab, ranksParent);
                rankElement.ApplySettings(rankSettings, i);
                rankElements.Add(rankElement.gameObject);
            }

            // With SelectedCarIndex 5 and 20 cards, the value is 1 - 4/20 = 0.8.
            StartCoroutine(SetScrollValueCoroutine(1.0f - ((RankManager.instance.SelectedCarIndex - 1f) / rankElements.Count)));
        }

        IEnumerator SetScrollValueCoroutine(float value)
        {
            yield return null;
            // The index is checked when the coroutine resumes, not when it was started.
            if (RankManager.instance.SelectedCarIndex >= 24) yield break;
            ranksScrollbar.value = value;
        }

        private void OnDisable()
        {
            foreach (var rank in rankElements)
            {
                Destroy(rank);
            }

            rankElements.Clear();
        }

        public void ClosePanel()
        {
            // Falls back to car index 0 when no car has been saved.
            RankManager.instance.SelectedCarIndex = PlayerPrefs.HasKey("CurrentCar") ? PlayerPrefs.GetInt("CurrentCar") : 0;
            UIManager.instance.SetCurrentCarSprite();
            closeButton.onClick.Invoke();
        }
    }
}
