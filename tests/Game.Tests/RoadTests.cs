/*
 * Checks what happens on the road during a run: pickups and boosts, driving round donuts and the
 * fever mode they lead to, and the spawner and object pool that keep the road filled. It also
 * covers how a level ends in leveling mode compared with infinite mode. Helpers place prefabs
 * relative to the car and hold or release the host's touch to steer. RunUntil then advances the
 * game until a counter or an object's state changes. Results come from coin totals, donut
 * counters, active objects, car fields and PlayerPrefs.
 */
using System.Linq;
using GlobalManagers;
using StandIn;
using UI;
using UnityEngine;
using Utilities;
using Xunit;

namespace Game.Tests
{
    /// <summary>Pickups, donuts, fever mode, the spawned road and the level end.</summary>
    public class RoadTests : GameTest
    {
        /// <summary>
        /// Places the prefab at the car's x and the given distance ahead in y. The index picks one
        /// entry of the named prefab array.
        /// </summary>
        private static void SpawnAhead(string prefabField, float distance, int index = 0) =>
            Spawn(prefabField, Car.transform.position.x, Car.transform.position.y + distance, index);


        /// <summary>
        /// Drives round a donut placed to the car's right: a full circle, or a part of one when
        /// the turn is let go after turnSeconds.
        /// </summary>
        private static void CircleADonut(float turnSeconds = 0)
        {
            // The touch is released for a second so the car sets up from a straight course.
            Host.Untouch();
            Host.Wait(1);
            // The donut's centre is one unit to the car's right and 1.5 ahead, so holding the turn
            // drives round it.
            Vector3 centre = Car.transform.position + Car.transform.right + Car.transform.up * 1.5f;
            GameObject donut = Spawn("donutPrefabs", centre.x, centre.y, 1);
            // Counting perfect and good completions before the turn lets RunUntil wait for exactly
            // one more, of either kind.
            int completed = DonutController.perfectPassedDonuts + DonutController.goodPassedDonuts;
            Host.Touch(1f);
            if (turnSeconds > 0)
            {
                Host.Wait(turnSeconds);
                // Letting go early leaves only part of a circle, which the test below expects to
                // count as good rather than perfect.
                Host.Untouch();
            }
            RunUntil(() => DonutController.perfectPassedDonuts + DonutController.goodPassedDonuts > completed, 5);
            // Deactivated so this donut cannot complete again while later ones are driven.
            donut.SetActive(false);
        }

        [Fact]
        public void DollarsAddCoinsAMultiplierDoublesThemAndAMagnetDrawsThemIn()
        {
            StartRun("InfiniteMode");
            ClearRoad();
            Host.Wait(1);
            SpawnDollar(0, 2);
            // One dollar is worth 5.
            RunUntil(() => GameCurrencyManager.instance.CurrencyAmount == 5, 2);
            Assert.Equal("+5$", Text("MoneyAddEffect(Clone)").text);
            Assert.True(Printed("[audio] sound dollar_pick"));

            // Boost index 2 brings up the multiplier text, and the next dollar pays 10, taking the
            // total from 5 to 15.
            SpawnAhead("boostPrefabs", 1.5f, 2);
            RunUntil(() => IsActive("MultiplierText"), 1);
            SpawnDollar(0, 2);
            RunUntil(() => GameCurrencyManager.instance.CurrencyAmount == 15, 2);
            RunUntil(() => !IsActive("MultiplierText"), 6);

            // Boost index 1 brings up the magnet field. A dollar 2.2 to the side is still
            // collected, adding 5 to reach 20.
            SpawnAhead("boostPrefabs", 1.5f, 1);
            RunUntil(() => IsActive("MagnetField"), 1);
            SpawnDollar(2.2f, 3);
            RunUntil(() => GameCurrencyManager.instance.CurrencyAmount == 20, 2);
            Assert.Equal(2, Game.Boosts.Boost.applyedBoostsCount);
            RunUntil(() => !IsActive("MagnetField"), 6);
        }

        [Fact]
        public void DonutsCountAndAddFuelAndThreePerfectOnesStartFeverMode()
        {
            StartRun("InfiniteMode");
            ClearRoad();
            // The first perfect donut adds 10 fuel, fills the first fever cell and sets the speed
            // multiplier to 1.5.
            CircleADonut();
            Assert.Equal(1, DonutController.passedDonuts);
            Assert.Equal("+10\n<size=90>FUEL", Text("FuelAddEffect(Clone)").text);
            Assert.True(IsActive("FeverCell1") && !IsActive("FeverCell2"));
            Assert.Equal(1.5f, Field<float>(Car, "currentSpeedMultiplier"));

            // A partial circle counts as good, not perfect, and empties the fever cells.
            CircleADonut(0.6f);
            Assert.Equal(1, DonutController.goodPassedDonuts);
            Assert.False(IsActive("FeverCell1"));

            CircleADonut();
            CircleADonut();
            CircleADonut();
            // Three perfect donuts in a row start fever: the camera's particles play, and fuel
            // does not drop over the next 2 seconds.
            Assert.True(IsActive("FeverCell3"));
            Assert.True(Camera.main.GetComponentsInChildren<ParticleSystem>()[0].isPlaying);
            float fuel = Car.FuelVolume;
            Host.Wait(2);
            Assert.Equal(fuel, Car.FuelVolume);

            // 5.5 seconds after fever started it is over: the cells are empty, the particles have
            // stopped and fuel is falling again.
            Host.Wait(3.5f);
            Assert.False(IsActive("FeverCell1"));
            Assert.False(Camera.main.GetComponentsInChildren<ParticleSystem>()[0].isPlaying);
            Assert.True(Car.FuelVolume < fuel);
        }

        [Fact]
        public void TheSpawnerFillsTheRoadAheadAndObjectsLeftBelowComeBackFromThePool()
        {
            StartRun("InfiniteMode");
            Host.Wait(2);
            // Within 2 seconds the spawner has filled at least 20 units ahead of the car.
            Assert.True(Spawner.instance.CurrentSpawnHeight >= Car.transform.position.y + 20);
            var firstBarrier = ObjectPool.instance.GetComponentsInChildren<BarrierController>().First();
            float firstY = firstBarrier.transform.position.y;

            // Waits until that same barrier is active again higher up, which shows the pool reused
            // it, within a limit of 30.
            RunUntil(() => firstBarrier.gameObject.activeSelf && firstBarrier.transform.position.y > firstY, 30);
            Host.Wait(5);
            Assert.NotEmpty(ObjectPool.instance.GetComponentsInChildren<Game.Boosts.Boost>());
            Assert.NotEmpty(ObjectPool.instance.GetComponentsInChildren<DriftPointController>());
            float bottom = Camera.main.transform.position.y - 6;
            // No donut is left more than 6 units below the camera.
            Assert.DoesNotContain(ObjectPool.instance.GetComponentsInChildren<DonutController>(), d => d.transform.position.y < bottom);

            // Twenty barriers are spawned below the camera, and between 5 and 15 of them must
            // carry active dollars, so some barriers get dollars and some do not.
            int withDollars = Enumerable.Range(0, 20).Count(i =>
                Field<GameObject>(Spawn("barrierPrefab", 0, bottom - 10).GetComponent<BarrierController>(), "dollars").activeSelf);
            Assert.InRange(withDollars, 5, 15);
        }

        [Fact]
        public void InLevelingModeTheLevelEndCompletesTheLevelAndTheNextIsLonger()
        {
            StartRun();
            // Moved near the level's end so the test need not drive there.
            Car.transform.position = new Vector3(0, 140);
            Host.Wait(0.5f);
            // The spawn height must stay at or below 150 − 15 + 5 = 140.
            Assert.True(Spawner.instance.CurrentSpawnHeight <= 150 - 15 + 5);

            RunUntil(() => State == Utilities.GameState.GameOver, 3);
            Assert.True(LevelManager.instance.IsLevelComplete);
            // Completing the level saves CLI as 2. The next load gives a level distance of 200,
            // and the out-of-fuel text stays empty.
            Assert.Equal(2, PlayerPrefs.GetInt("CLI"));
            Assert.True(IsActive("LevelCompleteText"));
            Assert.Equal("", Text("OutOfFuelText").text);

            LoadGame();
            Assert.Equal(200f, LevelManager.instance.LevelDistance);
        }

        [Fact]
        public void TheModeButtonsChooseInfiniteModeWithoutALevelEnd()
        {
            LoadGame();
            Click("LevelingMode");
            Click("InfiniteMode");
            // The chosen mode's image turns black and the other one does not.
            Assert.Equal(Color.black, Field<UnityEngine.UI.Image>(UIManager.instance, "infiniteModeImage").color);
            Assert.NotEqual(Color.black, Field<UnityEngine.UI.Image>(UIManager.instance, "levelingModeImage").color);
            Click("Play");
            Host.Wait(1);

            Assert.Equal(GameMode.Infinite, LevelManager.instance.currentGameMode);
            // Infinite mode shows neither a level end nor the level start effect.
            Assert.False(IsActive("LevelEnd"));
            Assert.Null(Text("LevelStartEffect(Clone)"));
        }
    }
}
