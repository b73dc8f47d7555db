/*
 * Each test seeds PlayerPrefs, loads or starts the game through the GameTest helpers, and then
 * advances time with Host.Step, Host.Wait or RunUntil. It then checks the resulting scene objects,
 * UI text, saved prefs and printed audio lines. Input goes only through Host: clicks by button
 * name, touches, and pointer events given as screen fractions.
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
    /// <summary>Launch, start, steering, fuel and score: the run as the player drives it.</summary>
    public class RunTests : GameTest
    {
        [Fact]
        public void SplashLoadsTheMenuWithRecordCoinsCarBadgesAndMusic()
        {
            // These prefs are set before the splash scene loads, so the menu reads them on
            // arrival: 42 should show as "BEST: 42m" and 300 as plain "300".
            PlayerPrefs.SetInt("Highscore", 42);
            PlayerPrefs.SetInt("Currency", 300);
            PlayerPrefs.SetInt("QuestNotify", 1);
            Host.LoadScene(Scenes.Startup.SplashSceneName);
            Host.Step(3);

            Assert.Equal(Scenes.Startup.GameSceneName, Host.ActiveScene);
            Assert.Equal(Utilities.GameState.Menu, State);
            Assert.Equal("BEST: 42m", Text("HighscoreText").text);
            Assert.Equal("300", Text("CurrencyText").text);
            Assert.Equal("car_0", Field<Image>(UIManager.instance, "logoCarImage").sprite.name);
            Assert.Equal(1, UIManager.instance.GetComponent<Animator>().GetTriggerCount(Utilities.AnimatorKeys.QuestNotify));
            Assert.Contains(Host.Lines, line => line.StartsWith("[audio] music gameplay_track"));
            Assert.Equal(Color.black, Field<Image>(UIManager.instance, "levelingModeImage").color);
            Assert.Equal(new Color(0.52f, 0.52f, 0.52f, 1), Field<Image>(UIManager.instance, "infiniteModeImage").color);
            // Click reports false because no Pause button is present in the menu, while the run
            // test below finds Pause among the buttons.
            Assert.False(Host.Click("Pause"));
        }

        [Fact]
        public void PlayStartsARunWithLevelTextControlsTutorialQuestAndLevelEnd()
        {
            // SC is seeded at 2 and expected to be 3 after Play, so starting a run raises it by
            // one.
            PlayerPrefs.SetInt("SC", 2);
            LoadGame();
            Click("Play");
            Host.Step(2);

            Assert.Equal(Utilities.GameState.Game, State);
            Assert.True(Car.gameObject.activeInHierarchy);
            Assert.Equal(3, PlayerPrefs.GetInt("SC"));
            Assert.Equal("LEVEL 1", Text("LevelStartEffect(Clone)").text);
            Assert.True(IsActive("ButtonsControlUI") && IsActive("Tutorial"));
            Assert.False(IsActive("JoystickUI"));
            Assert.Equal("Collect dollars 0/10", Text("QuestText").text);
            Assert.Equal(150f, Object.FindObjectOfType<LevelEndManager>().transform.position.y);
            Assert.False(Host.Click("Settings"));
            Assert.Contains(Host.Buttons(), b => b.name == "Pause");
        }

        [Fact]
        public void TouchOnEitherHalfTurnsTheCarAndWheelLeavesSkidmarksAndCameraFollows()
        {
            StartRun("InfiniteMode");
            Host.Wait(1);
            float cameraY = Camera.main.transform.position.y;
            // The touch is at 0.9 of the screen width, the right half. The car's z angle should
            // then land between 200 and 350, a clockwise turn that wraps below 360.
            Host.Touch(0.9f);
            Host.Wait(0.4f);

            float heading = Car.transform.eulerAngles.z;
            Assert.InRange(heading, 200f, 350f);
            Assert.InRange(Object.FindObjectOfType<SteeringWheelController>().transform.eulerAngles.z, 270f, 350f);
            Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "Skidmarks(Clone)");
            Assert.True(Camera.main.transform.position.y > cameraY);
            Assert.False(IsActive("Tutorial"));

            // A touch at 0.1, the left half, should swing the heading back: DeltaAngle from the
            // old heading must be a positive 10 to 180 degrees.
            Host.Touch(0.1f);
            Host.Wait(0.4f);
            Assert.InRange(Mathf.DeltaAngle(heading, Car.transform.eulerAngles.z), 10f, 180f);
        }

        [Fact]
        public void JoystickKnobFollowsTheDragTurnsTheCarAndRecentresOnRelease()
        {
            LoadGame();
            Click("Settings");
            Click("JoystickControl");
            Click("Play");
            Host.Step(2);
            Assert.True(IsActive("JoystickUI") && IsActive("JoystickArea"));

            // Pointer takes screen fractions, as the x values 0.5 and 0.7 show, so 400 pixels
            // divided by Screen.height presses at a fixed pixel height.
            float joystickY = 400f / Screen.height;
            Host.Pointer("down", 0.5f, joystickY);
            Host.Pointer("drag", 0.7f, joystickY);
            var knob = (RectTransform)JoystickController.instance.transform.GetChild(0).GetChild(0);
            // The drag is purely horizontal, so the knob is expected to sit 100 units right with
            // no vertical offset.
            Assert.Equal(new Vector2(100, 0), knob.anchoredPosition);
            Host.Wait(1.5f);
            // A heading near 270 degrees is a quarter turn clockwise, toward the drag.
            Assert.InRange(Car.transform.eulerAngles.z, 255f, 285f);

            Host.Pointer("up", 0.7f, joystickY);
            Assert.Equal(Vector2.zero, knob.anchoredPosition);
            float heading = Car.transform.eulerAngles.z;
            Host.Wait(0.5f);
            // After release, the heading must hold within one degree over half a second.
            Assert.Equal(heading, Car.transform.eulerAngles.z, 1f);
        }

        [Fact]
        public void TheTankDrainsIntoTheHudFlashesRedWhenLowAndEmptyEndsTheRun()
        {
            StartRun("InfiniteMode");
            Host.Wait(3);
            Slider slider = Object.FindObjectsOfType<Slider>().First(s => s.name == "FuelSlider");
            // The slider is compared to the target volume only to one decimal place.
            Assert.Equal(HUDManager.instance.TargetFuelTankVolume, slider.value, 1);
            Assert.True(HUDManager.instance.TargetFuelTankVolume < 0.95f);

            RunUntil(() => HUDManager.instance.TargetFuelTankVolume < 0.2f);
            // The short wait gives the fill time to flash red once the target drops below 0.2.
            Host.Wait(0.2f);
            Image fill = Object.FindObjectsOfType<Image>().First(i => i.name == "FuelFill");
            Assert.True(fill.color.r > 0.3f);
            Car.FillTank();
            // One step after the refill, the fill colour is back to black.
            Host.Step();
            Assert.Equal(Color.black, fill.color);

            RunUntil(() => State == Utilities.GameState.GameOver);
            Assert.Equal(0f, Car.FuelVolume);
            Assert.True(IsActive("SessionEarningsPopup"));
        }

        [Fact]
        public void ACanisterFillsTheTankAndEarlySessionsGetMoreFuel()
        {
            StartRun("InfiniteMode");
            Host.Wait(3);
            // Field reads the private maxFuelVolume, which gives the full-tank value.
            float fullTank = Field<float>(Car, "maxFuelVolume");
            Assert.True(Car.FuelVolume < fullTank);
            // The canister spawns 2 units above the car, and the test runs until its pickup sound
            // is printed.
            Spawn("boostPrefabs", Car.transform.position.x, Car.transform.position.y + 2, 0);
            RunUntil(() => Printed("[audio] sound canister_pick"), 1);

            Assert.Equal(fullTank, Car.FuelVolume, 2);
            Assert.Equal("FULL TANK", Text("FuelAddEffect(Clone)").text);

            // With SC at 3, the new run's tank is smaller, so earlier sessions got more fuel.
            PlayerPrefs.SetInt("SC", 3);
            StartRun();
            Host.Step();
            Assert.True(Field<float>(Car, "maxFuelVolume") < fullTank);
        }

        [Fact]
        public void TheScoreIsTheHeightBeatingTheRecordPlaysASoundAndGameOverSavesTheRecords()
        {
            PlayerPrefs.SetInt("Highscore", 5);
            StartRun("InfiniteMode");
            // At a score of 5 the record only ties, so no beat sound yet; two more seconds carry
            // the score past it.
            RunUntil(() => ScoreManager.instance.Score == 5, 3);
            Assert.False(Printed("[audio] sound score_beat"));
            Host.Wait(2);

            Assert.Equal((int)Car.transform.position.y, ScoreManager.instance.Score);
            Assert.Equal(ScoreManager.instance.Score + "m", Text("ScoreText").text);
            Assert.True(Printed("[audio] sound score_beat"));

            Click("Pause");
            // Restarting from the pause menu saves the record, the total score and a score count
            // of 1.
            Click("Restart");
            Assert.Equal(ScoreManager.instance.Score, PlayerPrefs.GetInt("Highscore"));
            Assert.Equal(ScoreManager.instance.Score, PlayerPrefs.GetInt("TotalScore"));
            Assert.Equal(1, PlayerPrefs.GetInt("ScoresCount"));
        }
    }
}
