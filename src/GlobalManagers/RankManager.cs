/*
 * Tracks rank progress saved in PlayerPrefs: the rank index, the points toward the next rank and
 * the selected car, where car i is the car of rank i. UpdateRankInfo turns the finished session's
 * counters from ScoreManager, Boost, DonutController and QuestsManager into points. It adds an
 * upgrade bonus and any carried-over rest, and moves up at most one rank per call. RanksSettings
 * gives the car list view with each entry's lock state.
 */
using System.Collections.Generic;
using System.Linq;
using Game;
using ScriptableObjects;
using UI;
using UnityEngine;
using Utilities;

namespace GlobalManagers
{
    public class RankManager : MonoBehaviour
    {
        public static RankManager instance;

        public int CurrentRankIndex { get; private set; }
        public int CurrentRankPoints { get; private set; }
        public float CurrentRankCompletionRatio { get { return (float)CurrentRankPoints / NextRank.Settings.points; } }
        public int SessionRankPoints { get; private set; }

        public Rank CurrentRank { get { return ranks[CurrentRankIndex]; } }
        /// <summary>
        /// Clamped so the last rank is its own next rank.
        /// </summary>
        public Rank NextRank { get { return ranks[Mathf.Clamp(CurrentRankIndex + 1, 0, ranks.Count - 1)]; } }
        public bool IsLastRank { get { return CurrentRankIndex == ranks.Count - 1; } }

        public int SelectedCarIndex { get; set; }
        public Sprite CurrentCarSprite { get { return ranks[SelectedCarIndex].Settings.car.CarSprite; } }

        public static int MetersPoints { get { return ScoreManager.instance.Score * 2; } }
        public static int BoostsPoints { get { return Game.Boosts.Boost.applyedBoostsCount * 10; } }
        public static int PassedDonutsPoints { get { return DonutController.passedDonuts * 2; } }
        public static int GoodDonutsPoints { get { return DonutController.goodPassedDonuts * 4; } }
        public static int PerfectDonutsPoints { get { return DonutController.perfectPassedDonuts * 8; } }
        public static int NewRecordPoints { get { return ScoreManager.instance.WasHighscoreBeaten ? 25 : 0; } }
        public static int QuestCompletedPoints { get { return QuestsManager.instance.QuestCompleted ? QuestsManager.instance.CurrentQuestCompletionReward : 0; } }

        public int BonusPoints { get; private set; }

        public List<RankSettings> RanksSettings
        {
            get
            {
                List<RankSettings> settings = ranks.Select((r) => r.Settings).ToList();
                // Rank 0 has no entry in the list, so entry i stands for rank i + 1 and car index
                // i + 1.
                settings.RemoveAt(0);

                for (int i = 0; i < settings.Count; i++)
                {
                    // The selected car wins over the lock state; otherwise entry i is unlocked
                    // once CurrentRankIndex exceeds i, i.e. rank i + 1 is reached.
                    if (SelectedCarIndex - 1 == i)
                        settings[i].rankState = RankState.Selected;
                    else
                        settings[i].rankState = (i < CurrentRankIndex) ? RankState.Unlocked : RankState.Locked;
                }

                return settings;
            }
        }
        
        private List<Rank> ranks;

        void Awake()
        {
            instance = this;
            
            ranks = Resources.LoadAll<Rank>("Ranks").ToList();
            CurrentRankPoints = PlayerPrefs.HasKey("RankPoints") ? PlayerPrefs.GetInt("RankPoints") : 0;
            CurrentRankIndex = PlayerPrefs.HasKey("CurrentRank") ? PlayerPrefs.GetInt("CurrentRank") : 0;
            SelectedCarIndex = PlayerPrefs.HasKey("CurrentCar") ? PlayerPrefs.GetInt("CurrentCar") : 0;

            if (SelectedCarIndex == 0 && CurrentRankIndex > 0)
                SelectedCarIndex = 1; //Default value should always point to the first car
        }

        public void UpdateRankInfo()
        {
            int rest = 0;
            if (PlayerPrefs.HasKey("PointsRest"))
            {
                rest = PlayerPrefs.GetInt("PointsRest");
                PlayerPrefs.DeleteKey("PointsRest");
            }

            // Example: score 100, 3 boosts, 10 passed, 5 good and 2 perfect donuts give 200 + 30 +
            // 20 + 20 + 16 = 286.
            SessionRankPoints = MetersPoints + BoostsPoints + PassedDonutsPoints +
                                GoodDonutsPoints + PerfectDonutsPoints + NewRecordPoints + QuestCompletedPoints;

            // With BonusScoreRate 0.1 the bonus is 28 plus any rest saved by the previous
            // level-up, giving 314 in total.
            BonusPoints = ((int)(SessionRankPoints * UpgradesManager.instance.BonusScoreRate)) + rest;

            SessionRankPoints += BonusPoints;

            CurrentRankPoints += SessionRankPoints;

            if (CurrentRankPoints >= NextRank.Settings.points)
            {
                // E.g. 900 + 314 against a 1000 threshold leaves a rest of 214; the session shows
                // only the 100 used, and the rest is saved under "PointsRest" to be added as bonus
                // on the next call.
                int rankPointsRest = CurrentRankPoints - NextRank.Settings.points;

                SessionRankPoints -= rankPointsRest;

                CurrentRankPoints = 0;

                CurrentRankIndex++;

                PlayerPrefs.SetInt("PointsRest", rankPointsRest);
                // Reaching a rank selects its car.
                PlayerPrefs.SetInt("CurrentCar", CurrentRankIndex);
                PlayerPrefs.SetInt("RankNotify", 1);
            }

            SaveRankInfo();
        }

        void SaveRankInfo()
        {
            PlayerPrefs.SetInt("CurrentRank", CurrentRankIndex);
            PlayerPrefs.SetInt("RankPoints", CurrentRankPoints);
            PlayerPrefs.Save();
        }
    }
}
