/*
 * Creates every object of the Game scene in code and wires it as a scene file would. Each
 * component is added, its serialized members are filled through chained Set calls, and
 * cross-references are passed in as the objects are made. Build creates the managers, then an
 * inactive Prefabs holder for the templates that Spawner and the screens copy, then the car,
 * camera, road pieces and finally the canvas. Helpers return the object or component their caller
 * still needs, so the call order follows what must exist before it can be referenced.
 */
using Game;
using Game.Boosts;
using Game.Tutorial;
using GlobalManagers;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using static Scenes.SceneBuilder;

namespace Scenes
{
    /// <summary>
    /// Builds the Game scene: the managers (InputManager first, then GameManager, which is the
    /// script execution order), the car, the camera, the road's prefabs and the canvas, with the
    /// serialized values a designer would set and every button bound to its handler.
    /// </summary>
    public static class GameScene
    {
        /// <summary>
        /// Order matters only where a later call needs an earlier object: the car comes before the
        /// spawner and camera, Prefabs before every template, and the managers before the canvas
        /// that binds buttons to them.
        /// </summary>
        public static void Build()
        {
            var inputManager = Create("InputManager").AddComponent<InputManager>();
            var gameManager = Create("GameManager").AddComponent<GameManager>();
            // LevelManager's levelEndManager is filled in further down, once LevelEnd exists.
            var levelManager = Create("LevelManager").AddComponent<LevelManager>()
                .Set("minDistance", 100f).Set("distancePerLevel", 50f).Set("spawnOffsetFromLevelEnd", 15f);
            Create("ScoreManager").AddComponent<ScoreManager>().Set("scoreBeatAudioClip", Sound("score_beat"));
            Create("GameCurrencyManager").AddComponent<GameCurrencyManager>();
            Create("RankManager").AddComponent<RankManager>();
            Create("QuestsManager").AddComponent<QuestsManager>()
                .Set("questCompletedAudioClip", Sound("quest_completed")).Set("questCompletionReward", 50);
            // Kept in a local because the canvas's CollectDouble button calls its
            // RequestRewardedVideo.
            var offlineEarningsManager = Create("OfflineEarningsManager").AddComponent<OfflineEarningsManager>()
                .Set("baseEarningsPerSecond", 0.1f).Set("maxDeltaSeconds", 28800).Set("minDeltaSeconds", 60).Set("rewardEffectTime", 1.5f);
            Create("MusicManager").AddComponent<MusicManager>().Set("menuTrack", Sound("menu_track"))
                .Set("gameplayTracks", new[] { Sound("gameplay_track_1"), Sound("gameplay_track_2") })
                .Set("gameOverAudioClip", Sound("game_over"));
            // Both AudioSources are created as children of the AudioManager object and assigned by
            // member name.
            var audioManager = Create("AudioManager").AddComponent<AudioManager>();
            audioManager.Set("musicSource", Create("Music", audioManager.transform).AddComponent<AudioSource>())
                .Set("effectsSource", Create("Effects", audioManager.transform).AddComponent<AudioSource>());
            // Kept for the canvas, where several buttons register events on it instead of calling
            // a handler.
            var eventsManager = Create("EventsManager").AddComponent<EventsManager>();
            Create("VoodooSauceManager").AddComponent<VoodooSauceManager>();
            // Its rewards, tile template and panels are set later by BuildDailyRewards.
            var dailyRewardsManager = Create("DailyRewardsManager").AddComponent<DailyRewardsManager>();
            Create("PurchasesManager").AddComponent<PurchasesManager>();
            Create("ObjectPool").AddComponent<ObjectPool>();
            var spawner = Create("Spawner").AddComponent<Spawner>();
            Create("FeverModeController").AddComponent<FeverModeController>()
                .Set("comboSize", 3).Set("duration", 5f).Set("preEndTime", 1f);

            // Templates live under this holder. Deactivating it stops their components from waking
            // or updating while they sit in the scene. Each template's own active flag stays on,
            // so copies made with Instantiate elsewhere come out active.
            Transform prefabs = Create("Prefabs").transform;
            prefabs.gameObject.SetActive(false);

            // BuildCar returns the car already inactive. GameManager receives it as player, and
            // the camera is given its transform.
            GameObject car = BuildCar(prefabs);
            gameManager.Set("player", car);
            BuildCamera(car.transform);

            // LevelEnd is a scene object, not a template, and it starts inactive.
            var levelEnd = Create("LevelEnd").AddComponent<LevelEndManager>();
            AddSprite(levelEnd.gameObject, "finish_line", 5f, 0.3f);
            levelEnd.gameObject.SetActive(false);
            levelManager.Set("levelEndManager", levelEnd);

            // Built apart from the other boosts because it takes its own multiplier and duration;
            // it is then reused as the third boost template.
            GameObject multiplier = Pickup<MultiplierBoost>(Create("Multiplier", prefabs));
            multiplier.GetComponent<MultiplierBoost>().Set("multiplier", 2).Set("duration", 5f);
            // Spawner gets the car's transform and every road template: three donut sizes, each
            // with its own bulb scale and trigger radius, one barrier, three boosts and the drift
            // point.
            spawner.Set("carTransform", car.transform)
                .Set("donutPrefabs", new[] { Donut(prefabs, "DonutSmall", 0.532f, 1.5f), Donut(prefabs, "DonutMedium", 1.33f, 2f), Donut(prefabs, "DonutLarge", 2.128f, 2.5f) })
                .Set("barrierPrefab", Barrier(prefabs))
                .Set("boostPrefabs", new[] { Pickup<CanisterBoost>(Create("Canister", prefabs)), Pickup<MagnetBoost>(Create("Magnet", prefabs)), multiplier })
                .Set("driftPointPrefab", Pickup<DriftPointController>(Create("DriftPoint", prefabs)))
                .Set("donutChance", 0.4f).Set("barrierChance", 0.3f).Set("boostChance", 0.15f)
                .Set("roadHalfWidth", 1.5f).Set("startHeight", 10f).Set("spawnDistance", 20f).Set("rowStep", 5f);

            BuildCanvas(prefabs, inputManager, offlineEarningsManager, eventsManager, dailyRewardsManager);
        }

        private static GameObject BuildCar(Transform prefabs)
        {
            GameObject car = Create("Car");
            car.tag = "Player";
            var body = car.AddComponent<Rigidbody2D>();
            body.drag = 0.5f;
            // The body collider is a circle of radius 0.4. A smaller circle 0.5 above the centre
            // is wrapped in a ColliderController and handed to CarController as frontCollider.
            car.AddComponent<CircleCollider2D>().radius = 0.4f;
            SpriteRenderer carSprite = AddSprite(car, "car");

            GameObject front = Create("FrontCollider", car.transform);
            front.transform.localPosition = new Vector3(0, 0.5f);
            front.AddComponent<CircleCollider2D>().radius = 0.25f;

            // The magnet field is a trigger child of radius 2.5 that starts inactive;
            // CarController receives its MagnetController.
            GameObject magnetField = Create("MagnetField", car.transform);
            magnetField.AddComponent<CircleCollider2D>().Set("isTrigger", true).Set("radius", 2.5f);
            var magnet = magnetField.AddComponent<MagnetController>().Set("duration", 5f).Set("pullSpeed", 8f);
            magnetField.SetActive(false);

            // All of CarController's tuning is set in one chain. The three trail particle systems
            // are children of the car so they move with it, while skidmarksHolder is placed under
            // the inactive Prefabs holder.
            car.AddComponent<CarController>()
                .Set("carSpriteRenderer", carSprite)
                .Set("acceleration", 10f).Set("maxSpeed", 5f).Set("steeringSpeed", 3f).Set("directionLerpSpeed", 8f)
                .Set("steeringCurve", Curve(-1, -1, 1, 1)).Set("driftIntensity", 8f).Set("stuckVelocityThreshold", 0.5f)
                .Set("collisionSlowSpeed", 30f).Set("minSlowMagnitude", 1f).Set("frontCollider", front.AddComponent<ColliderController>())
                .Set("driftThreshold", 1.2f).Set("skidmarksHolder", Create("Skidmarks", prefabs)).Set("magnetField", magnet)
                .Set("driftDeceleration", 5f).Set("startFuelConsumptionSpeed", 0.05f).Set("fuelMultiplierIncreaseSpeed", 0.01f)
                .Set("rotationChangeThreshold", 10f).Set("perfectSpeedMultiplier", 1.5f).Set("goodSpeedMultiplier", 1.2f)
                .Set("feverModeSpeedMultiplier", 1.6f).Set("feverModeDriftIntensity", 12f)
                .Set("perfectTrailEffect", new[] { Create("PerfectTrail", car.transform).AddComponent<ParticleSystem>() })
                .Set("feverModeTrailEffect", new[] { Create("FeverTrail", car.transform).AddComponent<ParticleSystem>() })
                .Set("simpleTrailEffect", new[] { Create("SimpleTrail", car.transform).AddComponent<ParticleSystem>() })
                .Set("fuelAidSessionsCount", 3).Set("additionalFuelAmount", 0.5f);
            car.SetActive(false);
            return car;
        }

        private static void BuildCamera(Transform car)
        {
            GameObject camera = Create("Main Camera");
            // Camera.main finds the camera by the MainCamera tag, and Program.Show relies on that
            // for its road band.
            camera.tag = "MainCamera";
            // The start height of 3 equals the yOffset given to CameraController below.
            camera.transform.position = new Vector3(0, 3, -10);
            // Orthographic size 5 shows 10 world units from the bottom edge to the top edge.
            camera.AddComponent<Camera>().orthographicSize = 5;
            camera.AddComponent<CameraController>().Set("carTransform", car).Set("yOffset", 3f).Set("moveLerpSpeed", 5f)
                .Set("feverModeEffects", new[] { Create("FeverParticles", camera.transform).AddComponent<ParticleSystem>() });
        }

        /// <summary>
        /// The parent holds the trigger zone of radius zoneRadius, tagged Wall, while the visible
        /// bulb is a child scaled by bulbScale, so the zone and the art are sized separately.
        /// </summary>
        private static GameObject Donut(Transform prefabs, string name, float bulbScale, float zoneRadius)
        {
            GameObject donut = Create(name, prefabs);
            donut.tag = "Wall";
            donut.AddComponent<CircleCollider2D>().Set("isTrigger", true).Set("radius", zoneRadius);
            GameObject bulb = Create("Bulb", donut.transform);
            AddSprite(bulb, "donut", bulbScale, bulbScale);
            bulb.AddComponent<VisibilityTrigger>();
            // The good angle and the fuel amounts are the same for all three donut sizes.
            donut.AddComponent<DonutController>().Set("bulb", bulb.transform).Set("goodAngle", 180f)
                .Set("goodFuelAmount", 0.15f).Set("perfectFuelAmount", 0.3f);
            return donut;
        }

        private static GameObject Barrier(Transform prefabs)
        {
            GameObject barrier = Create("Barrier", prefabs);
            barrier.tag = "Wall";
            // A solid 1.5 by 0.4 box, not a trigger, tagged Wall like the donuts.
            barrier.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 0.4f);
            AddSprite(barrier, "barrier");
            // The dollar is a pickup child 0.8 above the barrier, so every copy of the barrier
            // carries its own. Pickup's naming gives it the "dollar" sprite, and its sound is set
            // separately as pickAudioClip.
            GameObject dollar = Pickup<DollarController>(Create("Dollar", barrier.transform));
            dollar.transform.localPosition = new Vector3(0, 0.8f);
            dollar.GetComponent<DollarController>().Set("coinsAmount", 5).Set("pickAudioClip", Sound("dollar_pick"));
            // BarrierController receives the dollar object.
            barrier.AddComponent<BarrierController>().Set("dollars", dollar);
            return barrier;
        }

        /// <summary>A trigger with its art that fades out when picked and hides when it leaves the view.</summary>
        private static GameObject Pickup<T>(GameObject pickup) where T : MonoBehaviour
        {
            // Art and sound are found from the object's name in lower case. For example, a Boost
            // named "Canister" gets the sprite "canister" and the clip "canister_pick".
            AddSprite(pickup, pickup.name.ToLowerInvariant(), 0.6f, 0.6f);
            // Only isTrigger is set, so the circle keeps its default radius.
            pickup.AddComponent<CircleCollider2D>().Set("isTrigger", true);
            pickup.AddComponent<VisibilityTrigger>();
            pickup.AddComponent<SpriteFadeOutEffect>().Set("duration", 0.3f).Set("quickDuration", 0.15f);
            var component = pickup.AddComponent<T>();
            // Components that are not Boosts get no sound here.
            if (component is Boost)
                component.Set("applyAudioClip", Sound(pickup.name.ToLowerInvariant() + "_pick"));
            return pickup;
        }

        /// <summary>
        /// Built under Prefabs as a template. All text effects share these animation values; only
        /// the name differs.
        /// </summary>
        private static TextEffectController TextEffect(Transform prefabs, string name)
        {
            return CreateUI(name, prefabs).AddComponent<TextEffectController>()
                .Set("alphaAnimationCurve", Curve(0, 1, 0.7f, 1, 1, 0)).Set("sizeAnimationCurve", Curve(0, 0.5f, 0.2f, 1, 1, 1))
                .Set("maxSize", 1f).Set("animationDuration", 1f).Set("moveSpeed", new Vector2(0, 100)).Set("startPosition", new Vector2(0, 200));
        }

        private static void BuildCanvas(Transform prefabs, InputManager inputManager, OfflineEarningsManager offlineEarningsManager,
                                        EventsManager eventsManager, DailyRewardsManager dailyRewardsManager)
        {
            // The canvas is sized to the screen and placed at the root of the scene.
            GameObject canvas = CreateUI("Canvas", null);
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            Transform root = canvas.transform;
            var ui = canvas.AddComponent<UIManager>();
            // The static click-sound hook is set before the first AddButton below.
            ButtonClickSound = ui.PlayButtonClickAudioClip;
            ui.Set("buttonClickAudioClip", Sound("button_click")).Set("levelFillAudioClip", Sound("level_fill"))
                .Set("newRankAudioClip", Sound("new_rank")).Set("sliderFillSpeed", 3f)
                .Set("motivationalTexts", new[] { "Great drive!", "Keep pushing!", "So close!" })
                .Set("levelStartEffectController", TextEffect(prefabs, "LevelStartEffect"));

            // Menu, with the screens it opens
            Transform menu = Panel("Menu", root).transform;
            // This CanvasGroup is what the animator's state 0 shows.
            CanvasGroup menuScreen = menu.gameObject.AddComponent<CanvasGroup>();
            ui.Set("highscoreText", AddText("HighscoreText", menu, "BEST: ")).Set("currencyText", AddText("CurrencyText", menu))
                .Set("logoCarImage", AddImage("LogoCar", menu));
            // Play does not call GameManager. It feeds InputManager a Space press, the same path
            // the keyboard key takes.
            AddButton("Play", menu, () => inputManager.SimulateKeyPress(KeyCode.Space));
            // Both mode buttons hand their Image to UIManager, starting black for leveling and
            // grey for infinite.
            ui.Set("levelingModeImage", AddButton("LevelingMode", menu, () => ui.SelectGameMode(0)).GetComponent<Image>().Set("color", Color.black))
                .Set("infiniteModeImage", AddButton("InfiniteMode", menu, () => ui.SelectGameMode(1)).GetComponent<Image>().Set("color", new Color(0.52f, 0.52f, 0.52f, 1)));
            ui.Set("noAdsButton", AddButton("NoAds", menu, ui.OnNoAdsButtonClick).gameObject)
                .Set("restorePurchaseButton", AddButton("RestorePurchases", menu, ui.OnRestorePurchasesButtonClick).gameObject)
                .Set("privacyPolicySettingsButton", AddButton("Privacy", menu, ui.OnPrivacyPolicySettingsButtonClick).gameObject);
            AddButton("Leaderboards", menu, ui.ShowLeaderboards);
            // Panel with false starts a screen inactive; its close button only hides it again.
            GameObject comingSoon = Panel("ComingSoonPanel", menu, false);
            AddText("ComingSoonText", comingSoon.transform, "COMING SOON");
            AddButton("ComingSoonClose", comingSoon.transform, () => comingSoon.SetActive(false));
            ui.Set("coomingSoonPanel", comingSoon);
            // The button is added without a handler because its handler lives on a component
            // attached to the button itself, and that component exists only after this line.
            var recordButton = AddButton("Record", menu).gameObject.AddComponent<RecordingButtonController>();
            recordButton.GetComponent<Button>().onClick.AddListener(recordButton.OnRecordingButtonClick);
            recordButton.Set("defaultColor", Color.white).Set("iconImage", AddImage("RecordIcon", recordButton.transform))
                .Set("recordingColorGradient", new Gradient { colorKeys = new[] { new GradientColorKey(Color.red, 0), new GradientColorKey(Color.white, 1) } })
                .Set("cicleTime", 1f);

            GameObject settings = Panel("SettingsPanel", menu, false);
            Transform settingsPanel = settings.transform;
            // The sound and vibration buttons reach UIManager as off/on pairs.
            ui.Set("turnOffSoundButton", AddButton("SoundOff", settingsPanel, ui.Mute).gameObject)
                .Set("turnOnSoundButton", AddButton("SoundOn", settingsPanel, ui.UnMute).gameObject);
            GameObject vibrationOff = AddButton("VibrationOff", settingsPanel, ui.DisableVibration).gameObject;
            GameObject vibrationOn = AddButton("VibrationOn", settingsPanel, ui.EnableVibration).gameObject;
            ui.Set("turnOffVibrationButton", vibrationOff).Set("turnOnVibrationButton", vibrationOn);
            AddButton("ButtonsControl", settingsPanel, ui.SelectButtonsControlType);
            AddButton("JoystickControl", settingsPanel, ui.SelectJoystickControlType);
            AddButton("SettingsClose", settingsPanel, () => settings.SetActive(false));
            // UIManager.Start hides both vibration toggles; opening the settings shows the one that applies.
            AddButton("Settings", menu, () => settings.SetActive(true), () => (VibrationManager.CanVibrate ? vibrationOff : vibrationOn).SetActive(true));

            // These screens hang under the menu, so the menu's CanvasGroup covers them too.
            BuildUpgrades(menu);
            BuildRanksScreen(menu, prefabs, ui);
            BuildQuestsScreen(menu, prefabs, ui);
            BuildDailyRewards(menu, prefabs, ui, dailyRewardsManager);

            // Run
            CanvasGroup hudScreen = BuildHud(root, prefabs, inputManager);
            // The canvas' animator controller: Menu State 0 shows the menu, 1 (the run) the HUD, 2 (game over) neither.
            var animator = canvas.GetComponent<Animator>();
            animator.AddScreenState(AnimatorKeys.MenuState, 0, menuScreen);
            animator.AddScreenState(AnimatorKeys.MenuState, 1, hudScreen);
            animator.AddScreenState(AnimatorKeys.MenuState, 2);
            // Both control UIs start inactive and are handed to UIManager, which owns the handlers
            // that select either type.
            GameObject buttonsUI = Panel("ButtonsControlUI", root, false);
            CreateUI("SteeringWheel", buttonsUI.transform).AddComponent<SteeringWheelController>().Set("maxAngle", 90f);
            ui.Set("buttonsControlTypeUI", buttonsUI);
            BuildJoystick(root, ui);
            // The tutorial object gets TutorialManager through CreateUI's component types, plus
            // one text child.
            AddText("TutorialText", CreateUI("Tutorial", root, typeof(TutorialManager)).transform, "Tap left or right to steer");
            GameObject pause = Panel("PauseScreen", root, false);
            AddButton("Unpause", pause.transform, ui.Unpause);
            AddButton("Restart", pause.transform, ui.OnRestartButtonClick);
            ui.Set("pauseScreen", pause);

            // Offline earnings
            GameObject offline = Panel("OfflineEarningsScreen", root, false);
            ui.Set("offlineEarningsScreen", offline).Set("offlineEarningsText", AddText("OfflineEarningsText", offline.transform))
                .Set("doubleEarningsText", AddText("DoubleEarningsText", offline.transform));
            // Collect only registers CollectEarnings; a coroutine inside
            // EventsManager.WaitForEvents sees it on its next frame.
            AddButton("Collect", offline.transform, () => eventsManager.RegisterEvent(UIEventType.CollectEarnings));
            // CollectDouble asks OfflineEarningsManager for a rewarded video instead. An image
            // child of the button carries ShowAdButtonBlock.
            Button collectDouble = AddButton("CollectDouble", offline.transform, offlineEarningsManager.RequestRewardedVideo);
            AddImage("AdButtonBlock", collectDouble.transform).gameObject.AddComponent<ShowAdButtonBlock>();
            GameObject effect = Panel("OfflineEarningsEffect", root, false);
            // ParticleSystem.MainModule is a struct that writes through to its system, so setting
            // duration on this local copy changes the effect.
            ParticleSystem.MainModule effectParticles = effect.AddComponent<EffectSelfDestroyer>().GetComponent<ParticleSystem>().main;
            effectParticles.duration = 2f;
            // The coin particle is a template under Prefabs, handed to the emitter below.
            GameObject particle = CreateUI("CoinParticle", prefabs, typeof(Image));
            particle.AddComponent<OfflineEarningParticle>().Set("duration", 1f).Set("xMotionCurve", Curve(0, 0, 1, 1))
                .Set("yMotionCurve", Curve(0, 0, 1, 1)).Set("alphaCurve", Curve(0, 1, 1, 0)).Set("sizeCurve", Curve(0, 0, 0.5f, 1, 1, 0))
                .Set("xMovementRange", new Vector2(50, 200)).Set("yMovementRange", new Vector2(100, 400))
                .Set("maxAdditionalSizeRange", new Vector2(0.2f, 0.6f));
            effect.AddComponent<OfflineEarningsEmitter>().Set("particlePrefab", particle).Set("spawnArea", new Vector4(-300, 300, -200, 200))
                .Set("spawnCountRange", new Vector2Int(8, 15)).Set("effectAudioClip", Sound("coins_effect"));
            ui.Set("offlineEarningsEffect", effect);

            // Game over
            GameObject sessionEarnings = Panel("SessionEarningsPopup", root, false);
            Transform popup = sessionEarnings.transform;
            ui.Set("sessionEarningPopup", sessionEarnings).Set("newRecordText", AddText("NewRecordText", popup, "m NEW RECORD"))
                .Set("motivationalText", AddText("MotivationalText", popup)).Set("outOfFuelText", AddText("OutOfFuelText", popup, "OUT OF FUEL"))
                .Set("levelCompleteText", AddText("LevelCompleteText", popup, "LEVEL COMPLETE", false));
            // Continue only hides the popup and registers no event, unlike the skip buttons on the
            // rank screens.
            AddButton("Continue", popup, () => sessionEarnings.SetActive(false));

            GameObject rankInfo = Panel("RankInfoScreen", root, false);
            Transform rank = rankInfo.transform;
            var rankSlider = CreateUI("RankSlider", rank).AddComponent<Slider>();
            ui.Set("rankInfoScreen", rankInfo).Set("rankSlider", rankSlider)
                .Set("currentRankText", AddText("CurrentRankText", rank)).Set("nextRankText", AddText("NextRankText", rank))
                .Set("currentRankNameText", AddText("CurrentRankNameText", rank)).Set("currentRankInfo", AddText("CurrentRankInfo", rank))
                .Set("questCompletedText", AddText("QuestCompletedText", rank, "QUEST +", false))
                .Set("resultDistanceText", AddText("ResultDistanceText", rank)).Set("resultPerfectDonutsText", AddText("ResultPerfectDonutsText", rank))
                .Set("resultGoodDonutsText", AddText("ResultGoodDonutsText", rank)).Set("resultDonutsText", AddText("ResultDonutsText", rank))
                .Set("resultBoostsText", AddText("ResultBoostsText", rank)).Set("resultNewRecordText", AddText("ResultNewRecordText", rank))
                .Set("resultBonusText", AddText("ResultBonusText", rank)).Set("resultTotalText", AddText("ResultTotalText", rank));
            // Like Collect, this only registers an event, so a coroutine waiting on
            // SkipCurrentRankInfo resumes.
            AddButton("SkipRankInfo", rank, () => eventsManager.RegisterEvent(UIEventType.SkipCurrentRankInfo));

            GameObject newRankInfo = Panel("NewRankInfoScreen", root, false);
            Transform newRank = newRankInfo.transform;
            ui.Set("newRankInfoScreen", newRankInfo).Set("rankCarImage", AddImage("RankCarImage", newRank))
                .Set("newRankIndexText", AddText("NewRankIndexText", newRank)).Set("newRankText", AddText("NewRankText", newRank))
                .Set("newRankRewardText", AddText("NewRankRewardText", newRank));
            // Registers SkipNewRankInfo for whatever is waiting on it in EventsManager.
            AddButton("SkipNewRank", newRank, () => eventsManager.RegisterEvent(UIEventType.SkipNewRankInfo));

            // FPSDisplay is added last, directly under the canvas root.
            CreateUI("FPSDisplay", root).AddComponent<FPSDisplay>();
        }

        private static void BuildUpgrades(Transform menu)
        {
            // One UpgradeController per type, all children of the single UpgradesManager; each
            // button calls its own controller's OnUpgradeButtonClick.
            var upgradesManager = CreateUI("Upgrades", menu).AddComponent<UpgradesManager>()
                .Set("startPrice", 100f).Set("progression", 0.5f).Set("proposalFrequency", 3).Set("upgradeAudioClip", Sound("upgrade"));
            foreach (UpgradeType type in new[] { UpgradeType.FuelTank, UpgradeType.FuelLoss, UpgradeType.BonusScore, UpgradeType.OfflineBonus })
            {
                var upgrade = CreateUI("Upgrade" + type, upgradesManager.transform).AddComponent<UpgradeController>();
                Button button = AddButton("Upgrade" + type, upgrade.transform, upgrade.OnUpgradeButtonClick);
                Transform info = Panel("PriceInfo", upgrade.transform).transform;
                upgrade.Set("type", type).Set("thisButton", button).Set("priceInfo", info.gameObject)
                    .Set("percentText", AddText("PercentText", upgrade.transform)).Set("priceText", AddText("PriceText", info))
                    .Set("freeUpgradeInfo", AddText("FreeUpgradeInfo", upgrade.transform, "FREE").gameObject)
                    .Set("unsufficientMoneyPanel", Panel("UnsufficientMoneyPanel", upgrade.transform))
                    .Set("poofEffectImage", AddImage("PoofEffect", upgrade.transform))
                    .Set("poofEffectTime", 0.5f).Set("maxSize", 0.5f).Set("poofEffectAnimationCurve", Curve(0, 0, 1, 1));
            }
        }

        private static void BuildRanksScreen(Transform menu, Transform prefabs, UIManager ui)
        {
            GameObject screen = Panel("RanksScreen", menu, false);
            Button close = AddButton("RanksClose", screen.transform, () => screen.SetActive(false));

            // The row is a template under Prefabs that holds its own SelectCar button.
            // RanksScreenController receives it as rankElementPrefab, along with the list parent
            // and the scrollbar.
            GameObject row = CreateUI("RankRow", prefabs);
            var element = row.AddComponent<RankUIElementController>();
            Button select = AddButton("SelectCar", row.transform, element.SelectCar);
            element.Set("thisButton", select).Set("selectedCarCheckMark", Panel("SelectedCheckMark", row.transform, false))
                .Set("lockedCarForeground", Panel("LockedCarForeground", row.transform, false).AddComponent<Image>())
                .Set("lockIcon", Panel("LockIcon", row.transform, false))
                .Set("rankNumberText", AddText("RankNumberText", row.transform)).Set("rankNameText", AddText("RankNameText", row.transform))
                .Set("percentText", AddText("PercentText", row.transform, "%", false)).Set("rankCarImage", AddImage("RankCarImage", row.transform));

            screen.AddComponent<RanksScreenController>().Set("ranksScrollbar", CreateUI("RanksScrollbar", screen.transform).AddComponent<Scrollbar>())
                .Set("ranksParent", (RectTransform)CreateUI("RanksList", screen.transform).transform)
                .Set("rankElementPrefab", element).Set("closeButton", close);
            // Ranks both opens the screen and calls UIManager's handler, because AddButton binds
            // every action it is given.
            AddButton("Ranks", menu, () => screen.SetActive(true), ui.OnRanksButtonClick);
        }

        private static void BuildQuestsScreen(Transform menu, Transform prefabs, UIManager ui)
        {
            GameObject screen = Panel("QuestsScreen", menu, false);
            AddButton("QuestsClose", screen.transform, () => screen.SetActive(false));

            // The QuestRow template starts with all three backgrounds and its reward info
            // inactive; QuestsScreenController receives the QuestController as questPrefab.
            Transform row = CreateUI("QuestRow", prefabs).transform;
            GameObject rewardInfo = Panel("RewardInfo", row, false);
            var quest = row.gameObject.AddComponent<QuestController>()
                .Set("currentQuestBackground", Panel("CurrentQuestBackground", row, false))
                .Set("completedQuestBackground", Panel("CompletedQuestBackground", row, false))
                .Set("upcomingQuestBackground", Panel("UpcomingQuestBackground", row, false))
                .Set("questNumberText", AddText("QuestNumberText", row)).Set("questActionText", AddText("QuestActionText", row))
                .Set("questAmountText", AddText("QuestAmountText", row)).Set("questInfoText", AddText("QuestInfoText", row))
                .Set("rewardInfo", rewardInfo).Set("rewardAmountText", AddText("RewardAmountText", rewardInfo.transform));

            screen.AddComponent<QuestsScreenController>().Set("questsScrollbar", CreateUI("QuestsScrollbar", screen.transform).AddComponent<Scrollbar>())
                .Set("questsParent", (RectTransform)CreateUI("QuestsList", screen.transform).transform).Set("questPrefab", quest);
            AddButton("Quests", menu, () => screen.SetActive(true), ui.OnQuestButtonClick);
        }

        private static void BuildDailyRewards(Transform menu, Transform prefabs, UIManager ui, DailyRewardsManager manager)
        {
            GameObject panel = Panel("DailyRewardsPanel", menu, false);
            // Claim goes straight to DailyRewardsManager.ClaimReward, while AddOneDay goes through
            // UIManager instead of DailyRewardsManager.AddOneDay.
            AddButton("Claim", panel.transform, manager.ClaimReward);
            AddButton("AddOneDay", panel.transform, ui.OnOneDayAddButtonClick);
            AddButton("DailyRewardsClose", panel.transform, () => panel.SetActive(false));
            AddButton("DailyRewards", menu, () => panel.SetActive(true));

            GameObject infoPanel = Panel("RewardInfoPanel", menu, false);
            var info = infoPanel.AddComponent<RewardInfoPanel>().Set("singleRewardImage", AddImage("SingleRewardImage", infoPanel.transform, false))
                .Set("multipleRewardImage", AddImage("MultipleRewardImage", infoPanel.transform, false))
                .Set("amountText", AddText("RewardAmountText", infoPanel.transform));
            AddButton("RewardInfoClose", infoPanel.transform, () => infoPanel.SetActive(false));

            Transform tile = CreateUI("RewardTile", prefabs).transform;
            var element = tile.gameObject.AddComponent<RewardElement>().Set("dayText", AddText("DayText", tile)).Set("amountText", AddText("AmountText", tile))
                .Set("backgroundImage", AddImage("Background", tile)).Set("multipleRewardImage", AddImage("MultipleRewardImage", tile, false))
                .Set("singleRewardImage", AddImage("SingleRewardImage", tile, false)).Set("checkmarkImage", AddImage("Checkmark", tile, false))
                .Set("lockImage", AddImage("Lock", tile, false)).Set("lockedBackgroundColor", Color.gray);

            // Seven rewards for days 1 to 7. After three claims, day 4 (400) is next. Through the
            // manager's modulo, the eighth claim gives day 1's 100 again.
            var rewards = new Reward[7];
            int[] amounts = { 100, 200, 300, 400, 500, 750, 1000 };
            for (int day = 0; day < rewards.Length; day++)
                rewards[day] = new Reward { Day = day + 1, Amount = amounts[day], Sprite = Art("coins") };
            // The rewards are set during the build, before the manager's Start builds the tiles
            // from them.
            manager.Set("rewards", rewards).Set("rewardElementPrefab", element)
                .Set("rewardsParent", (RectTransform)CreateUI("RewardsList", panel.transform).transform).Set("rewardInfoPanel", info);
        }

        private static CanvasGroup BuildHud(Transform root, Transform prefabs, InputManager inputManager)
        {
            GameObject hudObject = CreateUI("HUD", root);
            Transform hud = hudObject.transform;
            var slider = CreateUI("FuelSlider", hud).AddComponent<Slider>();
            // Three fever cells start hidden and reach HUDManager as feverInfoCells;
            // FeverModeController's comboSize is also 3.
            var feverCells = new GameObject[3];
            for (int i = 0; i < feverCells.Length; i++)
            {
                feverCells[i] = AddImage("FeverCell" + (i + 1), hud).gameObject;
                feverCells[i].SetActive(false);
            }
            hudObject.AddComponent<HUDManager>().Set("questText", AddText("QuestText", hud)).Set("scoreText", AddText("ScoreText", hud))
                .Set("currencyText", AddText("HUDCurrencyText", hud)).Set("fuelTankVolumeSlider", slider)
                .Set("fuelTankVolumeImageFillSpeed", 5f).Set("fillSliderImage", AddImage("FuelFill", slider.transform))
                .Set("redFuelThreshold", 0.25f).Set("fuelAddTextEffectPrefab", TextEffect(prefabs, "FuelAddEffect").gameObject)
                .Set("moneyAddTextEffectPrefab", TextEffect(prefabs, "MoneyAddEffect").gameObject)
                .Set("feverModeBG", Panel("FeverModeBG", hud, false)).Set("feverInfoCells", feverCells);
            // The "x2" text matches the multiplier of 2 given to the Multiplier boost.
            hudObject.AddComponent<CurrencyMultiplierTextEffect>().Set("multiplierText", AddText("MultiplierText", hud, "x2", false).gameObject);
            // Pause, like Play, goes through InputManager, here as an Escape press.
            AddButton("Pause", hud, () => inputManager.SimulateKeyPress(KeyCode.Escape));
            // The returned CanvasGroup is the one the animator's state 1 shows.
            return hudObject.AddComponent<CanvasGroup>();
        }

        private static void BuildJoystick(Transform root, UIManager ui)
        {
            // The joystick area and the joystick UI both start inactive. JoystickController
            // receives the area's RaycastTargetHandler, and UIManager receives both objects.
            GameObject area = Panel("JoystickArea", root, false);
            var handler = area.AddComponent<RaycastTargetHandler>();
            GameObject joystickUI = Panel("JoystickUI", root, false);
            var background = (RectTransform)CreateUI("JoystickBackground", joystickUI.transform).transform;
            // The background sits 400 units up from its anchor, and the knob is its child, with
            // movementRadius 100.
            background.anchoredPosition = new Vector2(0, 400);
            joystickUI.AddComponent<JoystickController>().Set("joystickRaycastHandler", handler).Set("backgroundRectTransform", background)
                .Set("foregroundRectTransform", (RectTransform)CreateUI("JoystickKnob", background).transform).Set("movementRadius", 100f);
            ui.Set("joystickControlTypeUI", joystickUI).Set("joystickRaycastTarget", area);
        }
    }
}
