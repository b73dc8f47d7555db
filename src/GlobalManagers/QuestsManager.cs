/*
 * Loads the quest assets from Resources, keeps the saved index of the current quest under "Q", and
 * starts that quest each time GameManager enters Game. CompleteQuest advances and saves the index,
 * flags the session as having a completed quest for RankManager's points, and plays a sound.
 * QuestsSettings builds a view of all quests marked as completed, current or upcoming.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ScriptableObjects;
using UnityEngine;
using UnityEngine.Events;
using Utilities;

namespace GlobalManagers
{
    public class QuestsManager : MonoBehaviour
    {
        public static QuestsManager instance;

        [SerializeField] private AudioClip questCompletedAudioClip;

        [SerializeField] private int questCompletionReward;

        public int CurrentQuestId { get; private set; }
        public Quest PreviousQuest { get; private set; }

        public List<QuestSettings> QuestsSettings
        {
            get
            {
                List<QuestSettings> settings = quests.Select((q) => q.Settings).ToList();

                for (int i = 0; i < settings.Count; i++)
                {
                    QuestSettings q = settings[i];
                    // With CurrentQuestId 2, quests 0 and 1 are Completed, 2 is Current and the
                    // rest are Upcoming.
                    q.QuestState = (i < CurrentQuestId ? QuestState.Completed : (i == CurrentQuestId ? QuestState.Current : QuestState.Upcoming));
                    q.QuestNumber = i;
                }

                return settings;
            }
        }
        
        public int QuestCompletionReward { get { return questCompletionReward; } }
        /// <summary>
        /// Read after CompleteQuest has advanced the index: reward 50 and finishing quest 2 gives
        /// 50 * 3 = 150.
        /// </summary>
        public int CurrentQuestCompletionReward { get { return questCompletionReward * CurrentQuestId; } }

        private List<Quest> quests;
        private Quest currentQuest;
        
        public Action onQuestComplete;
        public bool QuestCompleted { get; private set; }

        void Awake()
        {
            instance = this;

            quests = Resources.LoadAll<Quest>("Quests").ToList();

            foreach (Quest quest in quests)
                quest.Settings.QuestState = QuestState.Upcoming;

            CurrentQuestId = PlayerPrefs.HasKey("Q") ? PlayerPrefs.GetInt("Q") : 0;

            // An index equal to the count means every quest is done; only a larger saved value
            // resets progress.
            if (CurrentQuestId > quests.Count)
            {
                CurrentQuestId = 0;
                PlayerPrefs.SetInt("Q", CurrentQuestId);
                PlayerPrefs.SetInt("Q_Amount", 0);
            }
        }

        void Start()
        {
            if (CurrentQuestId > 0)
                PreviousQuest = quests[CurrentQuestId - 1];

            // Without a current quest the state hook is not added, so OnGameStateChange never runs
            // with a null currentQuest.
            if (CurrentQuestId < quests.Count)
            {
                currentQuest = quests[CurrentQuestId];
                GameManager.instance.onGameStateChange += OnGameStateChange;
            }
        }

        void OnGameStateChange(GameState gameState)
        {
            if (gameState == GameState.Game)
                currentQuest.StartQuest();
        }

        public void CompleteQuest()
        {
            if (onQuestComplete != null)
                onQuestComplete.Invoke();

            QuestCompleted = true;

            PlayerPrefs.SetInt("Q", ++CurrentQuestId);
            PlayerPrefs.SetInt("QuestNotify", 1);

            AudioManager.instance.PlayOneShot(questCompletedAudioClip);
        }
	}
}
