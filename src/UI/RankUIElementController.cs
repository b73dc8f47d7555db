/*
 * Shows one rank card: its number, the second word of the rank name, the car sprite, and a locked
 * or selected look based on its RankState. For the rank currently in progress, it fills the lock
 * overlay by the remaining fraction and shows a percent; other locked ranks get a lock icon.
 * Clicking saves the car index to PlayerPrefs and asks RanksScreenController to close.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UI;
using Utilities;
using GlobalManagers;

namespace UI
{
    public class RankUIElementController : MonoBehaviour
    {
        [SerializeField]
        private GameObject selectedCarCheckMark = null;
        [SerializeField]
        private Image lockedCarForeground = null;
        [SerializeField]
        private GameObject lockIcon = null;
        [SerializeField]
        private TextMeshProUGUI rankNumberText = null;
        [SerializeField]
        private TextMeshProUGUI rankNameText = null;
        [SerializeField]
        private TextMeshProUGUI percentText = null;
        [SerializeField]
        private Image rankCarImage = null;
        [SerializeField]
        private Button thisButton;

        RankSettings rankSettings;

        public void ApplySettings(RankSettings rankSettings, int rankIndex)
        {
            this.rankSettings = rankSettings;

            rankNumberText.text = (rankIndex + 1).ToString();
            // Takes the second word, so the name must contain a space; a name like "Rank Rookie"
            // shows "Rookie".
            rankNameText.text = rankSettings.rankName.Split(' ')[1];
            rankCarImage.sprite = rankSettings.car.CarSprite;

            switch (rankSettings.rankState)
            {
                case RankState.Locked:

                    lockedCarForeground.gameObject.SetActive(true);
                    thisButton.interactable = false;

                    if (rankIndex == RankManager.instance.CurrentRankIndex)
                    {
                        float completionRate = RankManager.instance.CurrentRankCompletionRatio;

                        percentText.gameObject.SetActive(true);
                        // The overlay covers what is left, so 0.35 complete gives a fill of 0.65.
                        lockedCarForeground.fillAmount = 1.0f - completionRate;
                        // Prefixes the number to the prefab's existing text, so "%" becomes "35%".
                        // The int cast truncates, so 0.999 shows 99.
                        percentText.text =  (int)(completionRate * 100f) + percentText.text;
                    }

                    else
                    {
                        lockIcon.SetActive(true);
                    }

                    break;
                case RankState.Selected:

                    selectedCarCheckMark.SetActive(true);
                    // The selected card is drawn 8% larger.
                    transform.localScale = Vector3.one * 1.08f;
                    break;
            }
        }

        public void SelectCar()
        {
            // Only the key is written here. RanksScreenController.ClosePanel reads it back into
            // RankManager.
            PlayerPrefs.SetInt("CurrentCar", rankSettings.car.Index);
            RanksScreenController.instance.ClosePanel();
        }
    }
}
