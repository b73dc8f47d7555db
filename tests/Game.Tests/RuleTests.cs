/*
 * Pins down the small rules the longer flow tests depend on: coins floored at zero, scores ignored
 * outside a run, and record and average bookkeeping. It also covers fuel changes scaled by a
 * multiplier and clamped to the tank, key subscriptions, fever counting, upgrade caps and
 * affordability, the conditions and cap for offline earnings, quest id handling, and the tutorial
 * and out-of-fuel end. Most tests seed PlayerPrefs, load or start the game, then check a manager
 * property or saved key directly rather than driving the UI.
 */
using System;
using System.Linq;
using GlobalManagers;
using StandIn;
using UI;
using UnityEngine;
using Utilities;
using Xunit;

namespace Game.Tests
{
    /// <summary>The rules and branches that the jobs rest on.</summary>
    public class RuleTests : GameTest
    {
        [Fact]
        public void CoinsNeverGoBelowZeroAndScoresOutsideARunAreIgnored()
        {
            PlayerPrefs.SetInt("Currency", 30);
            LoadGame();
            // Taking 100 from 30 leaves 0, not −70, both in memory and in the saved Currency.
            GameCurrencyManager.instance.CurrencyAmount -= 100;
            // Setting a score in the menu, with no run going, leaves it at 0.
            ScoreManager.instance.Score = 50;

            Assert.Equal(0, GameCurrencyManager.instance.CurrencyAmount);
            Assert.Equal(0, PlayerPrefs.GetInt("Currency"));
            Assert.Equal(0, ScoreManager.instance.Score);
        }

        [Fact]
        public void AFirstRecordIsSetSilentlyALowerScoreKeepsTheRecordAndTheAverageIsThatOfThePastRuns()
        {
            PlayerPrefs.SetInt("TotalScore", 11);
            PlayerPrefs.SetInt("ScoresCount", 3);
            StartRun("InfiniteMode");
            // The average is 11 / 3 = 3 by integer division, from past runs only.
            Assert.Equal(3, ScoreManager.instance.AverageScore);
            Host.Wait(2);
            Click("Pause");
            Click("Restart");

            // The first record is saved without the score_beat sound and without marking the
            // record as beaten. The average is beaten, and both the total and the count grow by
            // this run.
            Assert.False(Printed("[audio] sound score_beat"));
            Assert.Equal(ScoreManager.instance.Score, PlayerPrefs.GetInt("Highscore"));
            Assert.False(ScoreManager.instance.WasHighscoreBeaten);
            Assert.True(ScoreManager.instance.WasAverageScoreBeaten);
            Assert.Equal(11 + ScoreManager.instance.Score, PlayerPrefs.GetInt("TotalScore"));
            Assert.Equal(4, PlayerPrefs.GetInt("ScoresCount"));

            PlayerPrefs.SetInt("Highscore", 1000);
            StartRun("InfiniteMode");
            Click("Pause");
            Click("Restart");
            // A lower run leaves the saved record of 1000 alone.
            Assert.Equal(1000, PlayerPrefs.GetInt("Highscore"));
        }

        [Fact]
        public void FuelChangesGrowWithTheFuelMultiplierAndStayWithinTheTank()
        {
            StartRun("InfiniteMode");
            Host.Wait(5);
            float multiplier = Field<float>(Car, "fuelMultiplier");
            // After 5 seconds the multiplier has grown to between 1.04 and 1.06.
            Assert.InRange(multiplier, 1.04f, 1.06f);

            float fuel = Car.FuelVolume;
            Car.FuelVolume = fuel - 0.1f;
            // A decrease of 0.1 is scaled by the multiplier; for example, at 1.05 the tank loses
            // 0.105.
            Assert.Equal(fuel - 0.1f * multiplier, Car.FuelVolume, 4);
            // Overfilling stops at the tank's maximum, and the HUD's target is then full at 1.
            Car.FuelVolume += 5;
            Assert.Equal(Field<float>(Car, "maxFuelVolume"), Car.FuelVolume);
            Assert.Equal(1f, HUDManager.instance.TargetFuelTankVolume);
            // A negative value is clamped to 0.
            Car.FuelVolume = -1;
            Assert.Equal(0f, Car.FuelVolume);
        }

        [Fact]
        public void AKeyCallsEveryHandlerSubscribedToItUntilItUnsubscribes()
        {
            int first = 0, second = 0;
            Action countFirst = () => first++, countSecond = () => second++;
            LoadGame();
            InputManager.instance.Subscribe(KeyCode.Space, countFirst);
            InputManager.instance.Subscribe(KeyCode.Space, countSecond);
            // A frame is stepped so the press is read. From the menu, Space also starts the game.
            Host.PressKey(KeyCode.Space);
            Host.Step();
            Assert.Equal(GameState.Game, State);

            InputManager.instance.Unsubscribe(KeyCode.Space, countFirst);
            // With first unsubscribed, only second counts this press. After both are removed, the
            // last press reaches neither.
            InputManager.instance.SimulateKeyPress(KeyCode.Space);
            InputManager.instance.Unsubscribe(KeyCode.Space, countSecond);
            InputManager.instance.SimulateKeyPress(KeyCode.Space);
            Assert.Equal(1, first);
            Assert.Equal(2, second);
            // The presses made during the run do not start the game again.
            Assert.Equal(1, GameManager.GameStartsCount);
        }

        [Fact]
        public void PerfectDonutsDuringFeverModeDoNotCount()
        {
            int feverStarts = 0;
            StartRun("InfiniteMode");
            // Subscribed after StartRun so that only fever starts from these donuts are counted.
            Game.FeverModeController.onFeverModeStart += () => feverStarts++;
            for (int i = 0; i < 4; i++)
                Game.DonutController.onDonutComplete(true);
            Assert.Equal(1, feverStarts);
            Assert.True(IsActive("FeverCell3"));
        }

        [Fact]
        public void UpgradesOutOfReachAreDisabledAndTheFuelLossCapShowsMinAndCostsNothing()
        {
            // 99 coins is one short of the cheapest price shown, 0.1K.
            PlayerPrefs.SetInt("Currency", 99);
            // With FLL at 66, fuel loss shows MIN and costs 0K. With OBL at 4, the last upgrade
            // shows 120% at 0.5K.
            PlayerPrefs.SetInt("FLL", 66);
            PlayerPrefs.SetInt("OBL", 4);
            LoadGame();

            Assert.Equal(new[] { "100<size=55>%", "MIN", "0<size=55>%", "120<size=55>%" }, Texts("PercentText"));
            Assert.Equal(new[] { "0.1K", "0K", "0.1K", "0.5K" }, Texts("PriceText"));
            // All four buttons are disabled, the capped one included, and each shows its
            // insufficient-money panel.
            Assert.Equal(new[] { false, false, false, false }, Host.Buttons().Where(b => b.name.StartsWith("Upgrade")).Select(b => b.interactable));
            Assert.Equal(4, UpgradesManager.instance.GetComponentsInChildren<Transform>().Count(t => t.name == "UnsufficientMoneyPanel"));
        }

        [Theory]
        [InlineData(false, 0)]
        [InlineData(true, 30)]
        public void OfflineEarningsNeedAnAbsenceAndAFirstLaunchAndArePaidOncePerProcess(bool saved, int secondsAway)
        {
            // Whether there is no saved time or only 30 seconds away, no offline screen appears,
            // yet loading still saves LOT.
            if (saved)
                SaveLastOnlineTime(secondsAway);
            LoadGame();
            Assert.False(IsActive("OfflineEarningsScreen"));
            Assert.True(PlayerPrefs.HasKey("LOT"));

            // Moving LOT 600 seconds back and loading again in the same process still shows no
            // screen, as earnings are paid at most once per process.
            PlayerPrefs.SetFloat("LOT", PlayerPrefs.GetFloat("LOT") - 600);
            LoadGame();
            Assert.False(IsActive("OfflineEarningsScreen"));
        }

        [Fact]
        public void OfflineEarningsStopGrowingAfterTheLongestAbsenceAndFollowTheUpgradeRate()
        {
            PlayerPrefs.SetInt("OBL", 4);
            SaveLastOnlineTime(100000);
            LoadGame();

            // 100000 seconds away at OBL 4 gives the capped amount of 3456.
            Assert.Equal(new[] { "3456" }, Texts("OfflineEarningsText"));
        }

        [Theory]
        [InlineData(6, 6)]
        [InlineData(9, 0)]
        public void AFinishedQuestListIsKeptAndALongerSavedIdStartsOver(int savedId, int currentId)
        {
            // A saved Q of 6 is kept, with an empty quest text. A Q of 9 starts over at quest 0.
            PlayerPrefs.SetInt("Q", savedId);
            StartRun("InfiniteMode");
            Host.Wait(1);

            Assert.Equal(currentId, QuestsManager.instance.CurrentQuestId);
            Assert.Equal(currentId == 0 ? "Collect dollars 0/10" : "", Text("QuestText").text);
        }

        [Fact]
        public void TheTutorialIsForTheFirstSessionsOnlyAndAnEmptyTankLeavesTheLevel()
        {
            // SC 3 is past the first sessions, so no tutorial appears.
            PlayerPrefs.SetInt("SC", 3);
            StartRun();
            Assert.False(IsActive("Tutorial"));

            // With no limit given, RunUntil runs until the tank empties and the run ends.
            RunUntil(() => State == GameState.GameOver);
            Assert.False(LevelManager.instance.IsLevelComplete);
            // Running out of fuel leaves the level incomplete and CLI unset, and shows OUT OF
            // FUEL.
            Assert.False(PlayerPrefs.HasKey("CLI"));
            Assert.Equal("OUT OF FUEL", Text("OutOfFuelText").text);
        }
    }
}
