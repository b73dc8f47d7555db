/*
 * Drives whole runs through the game-over path and checks both what the player sees and what is
 * saved. It covers the earnings popup, the rank progress screen with its points and rank-ups, the
 * ranks list with its car choices, and quest counting with its reward. Each test seeds PlayerPrefs
 * before the game starts so the run begins from that saved state. It then starts a run, ends it
 * with EndRun, and steps or waits the host clock so timed screens and counters can advance.
 * Assertions read screen text, PlayerPrefs and manager fields together, so the displayed and
 * stored results are checked against each other.
 */
using System.Linq;
using GlobalManagers;
using StandIn;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game-over flow, rank progress, the ranks screen and quests.</summary>
    public class GameOverTests : GameTest
    {
        /// <summary>
        /// Pause followed by Restart ends the run at once, in the GameOver state. The extra frame
        /// lets the game-over screens appear before a test inspects them.
        /// </summary>
        private static void EndRun()
        {
            Click("Pause");
            Click("Restart");
            Host.Step();
        }

        [Fact]
        public void GameOverShowsEarningsThenRankPointsARankUpWithItsRewardTheInterstitialAndReloads()
        {
            // 240 of the first rank's 250 points means even a short run crosses into rank 1, as
            // the 250/250 text below expects.
            PlayerPrefs.SetInt("RankPoints", 240);
            StartRun("InfiniteMode");
            Host.Wait(3);
            EndRun();
            Assert.True(IsActive("SessionEarningsPopup"));
            Assert.False(IsActive("RankInfoScreen"));
            // While the earnings popup is open, neither the Pause nor the Play button may be
            // listed.
            Assert.DoesNotContain(Host.Buttons(), b => b.name == "Pause" || b.name == "Play");

            Click("Continue");
            Host.Wait(1.5f);
            Assert.True(IsActive("RankInfoScreen"));
            // The result line shows twice the run's score, whatever that score was.
            Assert.Equal((ScoreManager.instance.Score * 2).ToString(), Text("ResultDistanceText").text);
            Assert.Equal("Sunday Driver", Text("CurrentRankNameText").text);
            // Five more seconds let the points bar count up to the rank's cap of 250, and by then
            // CurrentRank is already saved as 1.
            Host.Wait(5);
            Assert.Equal("250/250", Text("CurrentRankInfo").text);
            Assert.Equal(1, PlayerPrefs.GetInt("CurrentRank"));

            // Coins are read before skipping so the rank-up reward can be checked as an exact
            // difference of 100.
            int coins = GameCurrencyManager.instance.CurrencyAmount;
            Click("SkipRankInfo");
            Host.Step(2);
            Assert.True(IsActive("NewRankInfoScreen"));
            Assert.Equal("Drift Rookie", Text("NewRankText").text);
            Assert.Equal("100", Text("NewRankRewardText").text);
            Assert.Equal(coins + 100, GameCurrencyManager.instance.CurrencyAmount);
            Assert.Equal("car_1", Field<Image>(UIManager.instance, "rankCarImage").sprite.name);
            // The interstitial must not play while the new-rank screen is still showing.
            Host.Wait(1.1f);
            Assert.False(Printed("[ads] interstitial"));

            // Kept to prove the scene was rebuilt: after a reload, GameManager.instance is a new
            // object.
            var oldManager = GameManager.instance;
            Click("SkipNewRank");
            Host.Step(3);
            Assert.True(Printed("[ads] interstitial"));
            Assert.NotSame(oldManager, GameManager.instance);
            Assert.Equal(Utilities.GameState.Menu, State);
            Assert.Equal(1, UIManager.instance.GetComponent<Animator>().GetTriggerCount(Utilities.AnimatorKeys.RankNotify));
            // A single subscriber on the static quest event after the reload shows that the old
            // scene's handler was removed rather than left to pile up.
            Assert.Single(ScriptableObjects.Quest.onQuestCompletionUpdate.GetInvocationList());
            Click("Play");
        }

        [Fact]
        public void RankPointsAddTheRunsCountsTheBonusAndCarryTheRestOverARankUp()
        {
            // BSL 4 makes the bonus nonzero. The test expects the bonus to be 20 percent of the
            // run's points, truncated.
            PlayerPrefs.SetInt("RankPoints", 240);
            PlayerPrefs.SetInt("BSL", 4);
            StartRun("InfiniteMode");
            Host.Wait(3);
            EndRun();
            int session = RankManager.MetersPoints + RankManager.PassedDonutsPoints + RankManager.BoostsPoints;

            RankManager.instance.UpdateRankInfo();
            // For example, a session of 33 points gives a bonus of (int)6.6 = 6.
            int bonus = (int)(session * 0.2f);
            Assert.Equal(bonus, RankManager.instance.BonusPoints);
            Assert.Equal(1, RankManager.instance.CurrentRankIndex);
            Assert.Equal(0, RankManager.instance.CurrentRankPoints);
            // The overflow past 250 is kept in PointsRest. With a session of 33 and a bonus of 6,
            // that is 240 + 33 + 6 − 250 = 29. Meanwhile the rank moves to index 1 with 0 points,
            // and car 1 is selected.
            Assert.Equal(240 + session + bonus - 250, PlayerPrefs.GetInt("PointsRest"));
            Assert.Equal(1, PlayerPrefs.GetInt("CurrentCar"));

            int rest = PlayerPrefs.GetInt("PointsRest");
            // A second update folds the saved rest into the bonus and deletes the key, so the rest
            // is carried over only once.
            RankManager.instance.UpdateRankInfo();
            Assert.Equal(bonus + rest, RankManager.instance.BonusPoints);
            Assert.False(PlayerPrefs.HasKey("PointsRest"));

            // Picks a rest that brings the total to exactly 500, the cap of rank 1. The rank then
            // moves to 2 with nothing left over.
            PlayerPrefs.SetInt("PointsRest", 500 - RankManager.instance.CurrentRankPoints - session - bonus);
            RankManager.instance.UpdateRankInfo();
            Assert.Equal(2, RankManager.instance.CurrentRankIndex);
            Assert.Equal(0, PlayerPrefs.GetInt("PointsRest"));
        }

        [Fact]
        public void ARunEndingOnTheCurrentRanksOwnPointsShowsNoNewRank()
        {
            PlayerPrefs.SetInt("CurrentRank", 1);
            StartRun("InfiniteMode");
            Host.Wait(3);
            EndRun();
            // The rest is chosen so the run's points plus the rest come to exactly 250, shown as
            // 250/500. Reaching 250 again must neither play the new-rank sound nor pay a reward.
            PlayerPrefs.SetInt("PointsRest", 250 - RankManager.MetersPoints - RankManager.PassedDonutsPoints - RankManager.BoostsPoints);
            Click("Continue");
            Host.Wait(6.5f);
            Assert.Equal("250/500", Text("CurrentRankInfo").text);
            int coins = GameCurrencyManager.instance.CurrencyAmount;

            Click("SkipRankInfo");
            Host.Step(2);
            Assert.False(Printed("[audio] sound new_rank"));
            Assert.Equal(coins, PlayerPrefs.GetInt("Currency"));
        }

        [Fact]
        public void TheLastRankSkipsRankProgressAfterTheEarningsPopup()
        {
            // Rank 5 is the last of the five ranks, so after the earnings popup the flow goes
            // straight to the interstitial.
            PlayerPrefs.SetInt("CurrentRank", 5);
            StartRun("InfiniteMode");
            EndRun();
            Click("Continue");
            Host.Step(2);

            Assert.False(IsActive("RankInfoScreen"));
            Assert.True(Printed("[ads] interstitial"));
        }

        [Fact]
        public void TheRanksScreenListsCarsLockedUnlockedOrSelectedAndChoosingOneShowsItInTheMenu()
        {
            // With rank 2 and 125 points, the first two cars are unlocked, the third row shows its
            // progress as 13%, and only the last two rows show a lock.
            PlayerPrefs.SetInt("CurrentRank", 2);
            PlayerPrefs.SetInt("RankPoints", 125);
            LoadGame();
            Click("Ranks");
            Host.Step();

            var rows = Object.FindObjectsOfType<RankUIElementController>();
            Assert.Equal(5, rows.Length);
            Assert.Equal(new[] { "Rookie", "Racer", "Master", "Legend", "King" }, Texts("RankNameText"));
            Assert.Equal(new[] { true, true, false, false, false }, Host.Buttons().Where(b => b.name == "SelectCar").Select(b => b.interactable));
            // The first row is drawn enlarged, at a scale of 1.08.
            Assert.Equal(1.08f, rows[0].transform.localScale.x, 2);
            Assert.Equal(new[] { "13%" }, Texts("PercentText", rows[2]));
            Assert.Equal(2, Object.FindObjectsOfType<Transform>().Count(t => t.name == "LockIcon"));

            // Selecting the third car (index 2) saves it, closes the screen, destroys the rows and
            // puts car_2 on the menu logo.
            Click("SelectCar", 2);
            Assert.Equal(2, PlayerPrefs.GetInt("CurrentCar"));
            Assert.False(IsActive("RanksScreen"));
            Assert.Empty(Object.FindObjectsOfType<RankUIElementController>());
            Assert.Equal("car_2", Field<Image>(UIManager.instance, "logoCarImage").sprite.name);
        }

        /// <summary>
        /// Spawns one dollar and runs until the coin total rises, within a limit of 2. Each call
        /// therefore adds exactly one pickup to the quest.
        /// </summary>
        private static void PickDollar()
        {
            int coins = GameCurrencyManager.instance.CurrencyAmount;
            SpawnDollar(0, 2);
            RunUntil(() => GameCurrencyManager.instance.CurrencyAmount > coins, 2);
        }

        [Fact]
        public void AQuestCountsItsEventCompletesWithARewardAndTheQuestsScreenShowsProgress()
        {
            // Starts two dollars short of the ten-dollar quest.
            PlayerPrefs.SetInt("Q_Amount", 8);
            StartRun("InfiniteMode");
            ClearRoad();
            Assert.Equal("Collect dollars 8/10", Text("QuestText").text);
            PickDollar();
            Assert.Equal("Collect dollars 9/10", Text("QuestText").text);
            Assert.Equal(9, PlayerPrefs.GetInt("Q_Amount"));

            PickDollar();
            PickDollar();
            // Completion advances Q to 1, resets Q_Amount to 0 and awards the quest's 50 rank
            // points.
            Assert.Equal("MISSION COMPLETED", Text("QuestText").text);
            Assert.Equal(1, PlayerPrefs.GetInt("Q"));
            Assert.Equal(0, PlayerPrefs.GetInt("Q_Amount"));
            Assert.Equal(50, RankManager.QuestCompletedPoints);

            // Reloading fires the quest notification trigger once.
            LoadGame();
            Assert.Equal(1, UIManager.instance.GetComponent<Animator>().GetTriggerCount(Utilities.AnimatorKeys.QuestNotify));
            Click("Quests");
            Host.Step(2);
            Assert.Equal("50", Text("RewardAmountText").text);
            // Six quests are listed. Only the current one, index 1, shows its action text, and its
            // progress reads 0/3.
            Assert.Equal(new[] { "", "Pick up fuel canisters", "", "", "", "" }, Texts("QuestActionText"));
            Assert.Equal("0/3", Texts("QuestInfoText")[1]);
            // The scrollbar sits at 1 − 1/6 ≈ 0.833, one sixth below the top, for the second of
            // six entries. Opening the screen raises the notification trigger count to 2.
            Assert.Equal(1f - 1f / 6f, Object.FindObjectsOfType<Scrollbar>().Single().value, 3);
            Assert.Equal(2, UIManager.instance.GetComponent<Animator>().GetTriggerCount(Utilities.AnimatorKeys.QuestNotify));
        }
    }
}
