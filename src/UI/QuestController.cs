/*
 * Fills one quest row from a QuestSettings. It shows the 1-based quest number, then switches on
 * one of three backgrounds and the matching texts for the quest's state. Completed rows show a
 * reward scaled by quest position, the current row shows progress stored in PlayerPrefs, and
 * upcoming rows only hide the number. It only switches objects on, which fits
 * QuestsScreenController creating a new row for each quest.
 */
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using GlobalManagers;

namespace UI
{
    public class QuestController : MonoBehaviour
    {
        [SerializeField]
        private GameObject currentQuestBackground;
        [SerializeField]
        private GameObject completedQuestBackground;
        [SerializeField]
        private GameObject upcomingQuestBackground;

        [SerializeField]
        private TextMeshProUGUI questNumberText = null;
        [SerializeField]
        private TextMeshProUGUI questActionText = null;
        [SerializeField]
        private TextMeshProUGUI questAmountText = null;

        [SerializeField]
        private GameObject rewardInfo;
        [SerializeField]
        TextMeshProUGUI rewardAmountText;

        [SerializeField]
        TextMeshProUGUI questInfoText;

        public void ApplySettings(QuestSettings questSettings)
        {
            questNumberText.text = (questSettings.QuestNumber + 1).ToString();
            switch (questSettings.QuestState)
            {
                case QuestState.Completed:

                    completedQuestBackground.SetActive(true);
                    rewardInfo.SetActive(true);
                    // The reward grows linearly with position. Quest number 2 (shown as 3) with a
                    // completion reward of 50 shows 150.
                    rewardAmountText.text = ((questSettings.QuestNumber + 1) * QuestsManager.instance.QuestCompletionReward).ToString();
                    questNumberText.gameObject.SetActive(false);

                    break;
                case QuestState.Current:

                    currentQuestBackground.SetActive(true);
                    questActionText.text = questSettings.action;
                    questAmountText.text = questSettings.amount.ToString();

                    // Progress for the current quest comes from the Q_Amount key and defaults to
                    // 0, so with an amount of 10 the text reads like "3/10".
                    int amount = PlayerPrefs.HasKey("Q_Amount") ? PlayerPrefs.GetInt("Q_Amount") : 0;
                    questInfoText.text = amount + "/" + questSettings.amount;

                    break;
                case QuestState.Upcoming:

                    questNumberText.gameObject.SetActive(false);
                    upcomingQuestBackground.SetActive(true);

                    break;
            }
        }
    }
}
