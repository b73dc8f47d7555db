/*
 * Exercises the menu screens and the controls around a run. It covers buying upgrades and their
 * effect on the car, the video-paid free upgrade, offline earnings, daily rewards, and settings
 * that must survive a reload. It also covers pausing on Escape, focus loss or app pause, the
 * no-ads purchase, and small screens such as leaderboards, the FPS label and the haptics example.
 * Each test sets PlayerPrefs or an environment variable before LoadGame or StartRun builds the
 * scene, then clicks buttons by name and advances the host clock. Results are read from on-screen
 * text, PlayerPrefs, manager fields and the lines the host prints for audio, ads, store, privacy
 * and haptics.
 */
using System;
using System.IO;
using System.Linq;
using GlobalManagers;
using StandIn;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Upgrades, offline earnings, daily rewards, settings, pause, purchases and the small screens.</summary>
    public class MenuTests : GameTest
    {
        /// <summary>
        /// Finds a child image by name under a component. First throws when there is no such image,
        /// which fails the test.
        /// </summary>
        private static Image ImageNamed(string name, Component under) =>
            under.GetComponentsInChildren<Image>().First(i => i.name == name);

        [Fact]
        public void AffordableUpgradesAreBoughtAndTheirRatesChangeTheTankAndTheFuelLoss()
        {
            // 200 coins pay for exactly two upgrades at 100 each.
            PlayerPrefs.SetInt("Currency", 200);
            PlayerPrefs.SetInt("SC", 3);
            LoadGame();
            // These are the starting rates of the four upgrades. The size markup shrinks the
            // percent sign.
            Assert.Equal(new[] { "100<size=55>%", "200<size=55>%", "0<size=55>%", "100<size=55>%" }, Texts("PercentText"));
            Click("UpgradeFuelTank");
            Host.Wait(0.2f);

            Assert.Equal(100, GameCurrencyManager.instance.CurrencyAmount);
            Assert.Equal(1, PlayerPrefs.GetInt("FTL"));
            Assert.True(Printed("[audio] sound upgrade"));
            // 0.2 seconds after the purchase, the poof effect has begun fading out.
            Assert.True(ImageNamed("PoofEffect", UpgradesManager.instance).color.a < 1f);
            Assert.Equal("103<size=55>%", Texts("PercentText")[0]);
            // The next fuel-tank level costs 100, shown in thousands as 0.1K.
            Assert.Equal("0.1K", Texts("PriceText")[0]);
            Click("UpgradeFuelLoss");
            Assert.Equal(0, GameCurrencyManager.instance.CurrencyAmount);
            Assert.Equal(1, PlayerPrefs.GetInt("FLL"));
            Assert.Equal("197<size=55>%", Texts("PercentText")[1]);

            Click("Play");
            Host.Step(2);
            // The tank's 103% gives a maximum of 1.03. A fuel-loss rate of 197% gives a loss speed
            // of 0.05 × 1.97 / 2 ≈ 0.0493.
            Assert.Equal(1.03f, Field<float>(Car, "maxFuelVolume"), 3);
            Assert.Equal(0.05f * 1.97f / 2f, Field<float>(Car, "currentFuelLossSpeed"), 4);
        }

        [Fact]
        public void EveryThirdStartOffersOneUpgradeForARewardedVideo()
        {
            // GameStartsCount is set through its backing field to 3, so this load counts as a
            // third start.
            SetStatic(typeof(GameManager), "<GameStartsCount>k__BackingField", 3);
            LoadGame();
            var free = UnityEngine.Object.FindObjectsOfType<UpgradeController>().Single(u => u.IsUpgradeForVideoWatch);
            Assert.True(IsActive("FreeUpgradeInfo"));
            Assert.True(free.GetComponentsInChildren<Button>()[0].interactable);

            Click(free.GetComponentsInChildren<Button>()[0].name);
            Assert.True(Printed("[ads] rewarded video watched"));
            Assert.Equal(0, GameCurrencyManager.instance.CurrencyAmount);
            // Exactly one of the four upgrade levels goes from 0 to 1, paid for by the video
            // rather than coins.
            Assert.Equal(1, new[] { "FTL", "FLL", "BSL", "OBL" }.Sum(key => PlayerPrefs.GetInt(key)));
            Assert.False(IsActive("FreeUpgradeInfo"));
        }

        [Theory]
        [InlineData("Collect", 60)]
        [InlineData("CollectDouble", 120)]
        public void OfflineEarningsAreCollectedPlainOrDoubledWithTheCountingEffect(string button, int coins)
        {
            // 600 seconds away pays 60 coins, or 120 when doubled.
            SaveLastOnlineTime(600);
            float lastOnline = PlayerPrefs.GetFloat("LOT");
            LoadGame();
            Assert.Equal(new[] { "60" }, Texts("OfflineEarningsText"));
            Assert.Equal(new[] { "120" }, Texts("DoubleEarningsText"));
            // While a rewarded video is available, the blocking image over the double button stays
            // disabled.
            Assert.False(UnityEngine.Object.FindObjectOfType<ShowAdButtonBlock>().GetComponent<Image>().enabled);

            Click(button);
            Host.Wait(0.5f);
            Assert.True(IsActive("CoinParticle(Clone)"));
            // Half a second in, the counter is between 1 and one less than the total, so it counts
            // up rather than jumping.
            Assert.InRange(int.Parse(Texts("OfflineEarningsText")[0]), 1, coins - 1);
            Host.Wait(2.5f);
            Assert.Equal(coins, GameCurrencyManager.instance.CurrencyAmount);
            Assert.False(IsActive("OfflineEarningsScreen"));
            Assert.False(IsActive("OfflineEarningsEffect"));
            // Collecting saves a new last-online time about 600 seconds after the one set up, so
            // the same absence cannot pay twice.
            Assert.InRange(PlayerPrefs.GetFloat("LOT") - lastOnline, 599, 700);
        }

        [Fact]
        public void TheDaysRewardIsClaimedOnceAndAddOneDayMakesTheNextClaimableAfterAWeekItStartsOver()
        {
            // With DRC at 7, the first tile is open again and the second is locked.
            PlayerPrefs.SetInt("DRC", 7);
            LoadGame();
            Click("DailyRewards");
            var tiles = UnityEngine.Object.FindObjectsOfType<RewardElement>();
            Assert.Equal(7, tiles.Length);
            Assert.False(ImageNamed("Lock", tiles[0]).enabled);
            Assert.True(ImageNamed("Lock", tiles[1]).enabled);

            // A second Claim on the same day must add nothing: the total is 100 coins, not 200.
            Click("Claim");
            Click("Claim");
            Host.Step();
            Assert.Equal(100, GameCurrencyManager.instance.CurrencyAmount);
            Assert.Equal(new[] { "100" }, Texts("RewardAmountText"));
            tiles = UnityEngine.Object.FindObjectsOfType<RewardElement>();
            Assert.True(ImageNamed("Checkmark", tiles[0]).enabled);
            Assert.True(ImageNamed("Lock", tiles[1]).enabled);

            // AddOneDay unlocks the second tile, which pays 200, bringing the total to 300.
            Click("AddOneDay");
            Host.Step();
            Assert.False(ImageNamed("Lock", UnityEngine.Object.FindObjectsOfType<RewardElement>()[1]).enabled);
            Click("Claim");
            Assert.Equal(300, GameCurrencyManager.instance.CurrencyAmount);

            Click("AddOneDay");
            // A zero amount on the third day's reward makes the info panel show the single-reward
            // image and an empty amount text.
            Field<Utilities.Reward[]>(DailyRewardsManager.instance, "rewards")[2].Amount = 0;
            Click("Claim");
            var panel = Field<RewardInfoPanel>(DailyRewardsManager.instance, "rewardInfoPanel");
            Assert.True(ImageNamed("SingleRewardImage", panel).enabled && !ImageNamed("MultipleRewardImage", panel).enabled);
            Assert.Equal(new[] { "" }, Texts("RewardAmountText"));
        }

        [Fact]
        public void SoundStaysOffAfterAReloadAndVibrationControlsAndModeAreSet()
        {
            LoadGame();
            Click("Settings");
            // The visible button flips: once sound is off, SoundOn is the one shown.
            Click("SoundOff");
            Assert.True(IsActive("SoundOn") && !IsActive("SoundOff"));
            Click("VibrationOff");
            Assert.False(VibrationManager.CanVibrate);
            Click("VibrationOn");
            Assert.True(VibrationManager.CanVibrate);
            Click("JoystickControl");
            Assert.Equal((int)Utilities.ControlType.Joystick, PlayerPrefs.GetInt("ControlType"));

            // Cleared so that only audio lines printed after the reload count.
            Host.Lines.Clear();
            LoadGame();
            Click("Play");
            Host.Wait(1);
            // No audio line at all after the reload shows the sound setting was saved.
            Assert.DoesNotContain(Host.Lines, l => l.StartsWith("[audio]"));
            Assert.True(IsActive("JoystickUI"));
            LoadGame();
            Click("Settings");
            Assert.True(IsActive("SoundOn"));
            Click("SoundOn");
            Assert.True(Printed("[audio] sound button_click"));
            Click("ButtonsControl");
            Assert.Equal((int)Utilities.ControlType.Buttons, PlayerPrefs.GetInt("ControlType"));
        }

        [Fact]
        public void EscapeFocusLossAndAppPausePauseTheRunAndRestartEndsIt()
        {
            StartRun();
            // Escape needs a frame to be read before the pause screen opens.
            Host.PressKey(KeyCode.Escape);
            Host.Step();
            Assert.True(IsActive("PauseScreen"));
            Assert.Equal(0f, Time.timeScale);
            Vector3 position = Car.transform.position;
            // With the time scale at 0, a second of host time leaves the car where it was.
            Host.Wait(1);
            Assert.Equal(position, Car.transform.position);

            Click("Unpause");
            Assert.Equal(1f, Time.timeScale);
            // Losing focus during a run pauses it, and so does the app being paused.
            Host.Focus(false);
            Assert.True(IsActive("PauseScreen"));
            Click("Unpause");
            Host.Pause(true);
            Assert.True(IsActive("PauseScreen"));

            Click("Restart");
            Assert.Equal(Utilities.GameState.GameOver, State);
            Assert.False(IsActive("PauseScreen"));
        }

        [Fact]
        public void FocusLossInTheMenuDoesNotPauseAndEscapeThereQuitsAndSavesThePrefs()
        {
            LoadGame();
            // In the menu, focus loss neither opens the pause screen nor stops time.
            Host.Focus(false);
            Assert.False(IsActive("PauseScreen"));
            Assert.Equal(1f, Time.timeScale);
            Host.PressKey(KeyCode.Escape);
            Host.Step();

            Assert.True(Host.HasQuit);
            // Quitting writes the prefs file, and the LOT key is in it.
            Assert.Contains("\"LOT\"", File.ReadAllText(Host.PlayerPrefsPath));
        }

        [Fact]
        public void NoAdsIsUnpaidUntilAPurchaseCompletesThenTheButtonHidesAndNoInterstitialComes()
        {
            // The last rank skips the rank screens, so the run end leads straight to where the
            // interstitial would play. Its absence later can then come only from the purchase.
            PlayerPrefs.SetInt("CurrentRank", 5);
            LoadGame();
            Click("NoAds");
            // Tapping the button alone grants nothing: the store reports the product unpaid and
            // the button stays visible.
            Assert.True(Printed("[store] purchase io.voodoo.no.ads: not paid"));
            Assert.True(IsActive("NoAds"));
            UIManager.instance.OnRestorePurchasesButtonClick();
            Assert.True(Printed("[store] restore purchases: nothing to restore"));
            Click("Privacy");
            Assert.True(Printed("[privacy] GDPR settings"));

            // Completing the purchase for the product id makes the player premium and hides the
            // button.
            PurchasesManager.instance.OnPurchaseComplete("io.voodoo.no.ads");
            Assert.True(VoodooSauce.IsPremium());
            Assert.False(IsActive("NoAds"));

            var oldManager = GameManager.instance;
            Click("Play");
            Host.Step(2);
            Click("Pause");
            Click("Restart");
            Click("Continue");
            // Waits, up to a limit of 5, for the scene to reload after the run.
            RunUntil(() => GameManager.instance != oldManager, 5);
            Host.Step();
            Assert.False(Printed("[ads] interstitial"));
            Assert.False(IsActive("NoAds"));
        }

        [Fact]
        public void LeaderboardsAreComingSoonTheRecordIconKeepsItsColourAndNoVideoBlocksCollectDouble()
        {
            SaveLastOnlineTime(600);
            // Set before LoadGame so that no rewarded video is available. The finally block clears
            // it so later tests get videos again, even if an assertion fails.
            Environment.SetEnvironmentVariable("NO_REWARDED_VIDEO", "1");
            try
            {
                LoadGame();
                Assert.True(UnityEngine.Object.FindObjectOfType<ShowAdButtonBlock>().GetComponent<Image>().enabled);
                Click("CollectDouble");
                Host.Wait(3);
                Assert.True(IsActive("OfflineEarningsScreen"));
                // The blocking image stops CollectDouble: the screen stays open and no coins are
                // added.
                Assert.Equal(0, GameCurrencyManager.instance.CurrencyAmount);
            }
            finally
            {
                Environment.SetEnvironmentVariable("NO_REWARDED_VIDEO", null);
            }
            Click("Collect");
            Host.Wait(3);
            Click("Leaderboards");
            Assert.Equal(new[] { "COMING SOON" }, Texts("ComingSoonText"));
            Image icon = ImageNamed("RecordIcon", UIManager.instance);
            // Tinted red so that the check after the Record click shows the icon was set back to
            // white.
            icon.color = Color.red;
            Click("Record");
            Host.Wait(0.5f);
            Assert.Equal(Color.white, icon.color);
        }

        [Fact]
        public void TheFpsLabelShowsMillisecondsAndFramesAlsoWhilePaused()
        {
            StartRun();
            Click("Pause");
            Host.Wait(5);
            // 16.7 ms is 1000 / 60 rounded to one decimal. The label keeps updating while the run
            // is paused.
            Assert.Equal(new[] { "16.7 ms (60 fps)" }, Host.GuiLabels);
        }

        [Fact]
        public void TheHapticExampleTriggersEachOfItsSevenFeedbackTypes()
        {
            Host.LoadScene(Scenes.Startup.HapticsSceneName);
            Host.Step();
            // Seven GUI buttons are expected, and the host must report each click as handled.
            Assert.Equal(7, Host.GuiButtons.Count);
            foreach (string caption in Host.GuiButtons.ToList())
                Assert.True(Host.Click(caption));

            // The printed lines must be the feedback type names in enum declaration order, one per
            // button.
            Assert.Equal(Enum.GetNames(typeof(iOSHapticFeedback.iOSFeedbackType)).Select(n => "[haptic] " + n), Host.Lines);
        }
    }
}
