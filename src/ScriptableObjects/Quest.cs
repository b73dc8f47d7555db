using System;
using Game;
using Game.Boosts;
using GlobalManagers;
using UnityEngine;
using Utilities;

namespace ScriptableObjects
{
    /// <summary>
    /// Loaded from Resources/Quests; file name order is quest order. Progress is kept in
    /// "Q_Amount" across runs until the quest is completed.
    /// </summary>
    public class Quest : ScriptableObject
    {
        [SerializeField] private QuestSettings settings;
        [SerializeField] private QuestType questType;

        public static Action<string> onQuestCompletionUpdate;

        private int count;

        public QuestSettings Settings { get { return settings; } }

        /// <summary>
        /// Called once a run. The events it subscribes to are cleared by GameManager at every
        /// scene load.
        /// </summary>
        public void StartQuest()
        {
            count = PlayerPrefs.HasKey("Q_Amount") ? PlayerPrefs.GetInt("Q_Amount") : 0;

            switch (questType)
            {
                case QuestType.Dollars:
                    DollarController.onDollarPick += Count;
                    break;

                case QuestType.Canisters:
                    CanisterBoost.onCanisterPick += Count;
                    break;

                case QuestType.Magnets:
                    MagnetBoost.onMagnetBoostPick += Count;
                    break;

                case QuestType.DriftPoints:
                    DriftPointController.onDriftPointPick += Count;
                    break;

                case QuestType.Donuts:
                    DonutController.onDonutComplete += OnDonutComplete;
                    break;
            }

            UpdateCompletion();
        }

        private void OnDonutComplete(bool isPerfect)
        {
            Count();
        }

        private void Count()
        {
            // A completed quest ignores the rest of the run.
            if (count >= settings.amount)
                return;

            count++;
            // Completion leaves 0, so the next quest counts from the start.
            PlayerPrefs.SetInt("Q_Amount", count < settings.amount ? count : 0);

            UpdateCompletion();

            if (count == settings.amount)
                QuestsManager.instance.CompleteQuest();
        }

        private void UpdateCompletion()
        {
            if (onQuestCompletionUpdate != null)
                onQuestCompletionUpdate(settings.action + " " + count + "/" + settings.amount);
        }
    }
}
