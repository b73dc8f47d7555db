/*
 * Central menu and HUD controller for a game scene, driven by game-state changes received through
 * its GameStateChangeListener base. On Game it switches the animator's menu state, optionally
 * enables the tutorial and level banner, and activates the chosen control UI. On GameOver it runs
 * ShowRankInfo as a coroutine: the session popup, then an animated rank bar, then an optional
 * new-rank reward. After that it restarts the game. It also persists the control type and
 * notification flags in PlayerPrefs, owns pause via Time.timeScale, and exposes button handlers
 * that update both the managers and the matching on/off buttons.
 */
using GlobalManagers;
using Game;
using Game.Tutorial;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    [RequireComponent(typeof(Animator))]
    public class UIManager : GameStateChangeListener
    {
        /// <summary>
        /// Set in Awake to the most recently awakened instance; other code reaches the UI through
        /// it.
        /// </summary>
        public static UIManager instance;

        public RectTransform CanvasRectTransform { get; private set; }
        /// <summary>
        /// Loaded in Awake from the "ControlType" PlayerPrefs int and written back by
        /// SaveControlType. It is only applied to the HUD when the next game starts.
        /// </summary>
        public ControlType ControlType { get; private set; }

        public TextMeshProUGUI OfflineEarningsText
        {
            get
            {
                return offlineEarningsText;
            }
        }

        [SerializeField]
        private GameObject rankInfoScreen = default;

        [SerializeField]
        private GameObject newRankInfoScreen = default;

        [SerializeField]
        private GameObject turnOnSoundButton = default;

        [SerializeField]
        private GameObject turnOffSoundButton = default;

        [SerializeField]
        private GameObject turnOnVibrationButton = default;

        [SerializeField]
        private GameObject turnOffVibrationButton = default;

        [SerializeField]
        private GameObject buttonsControlTypeUI = default;

        [SerializeField]
        private GameObject joystickControlTypeUI = default;

        [SerializeField]
        private GameObject joystickRaycastTarget = default;

        [SerializeField]
        private GameObject pauseScreen = default;

        [SerializeField]
        private GameObject offlineEarningsScreen = default;

        [SerializeField]
        private GameObject offlineEarningsEffect = default;

        [SerializeField]
        private GameObject noAdsButton = default;

        [SerializeField]
        private GameObject sessionEarningPopup = default;

        [SerializeField]
        private GameObject restorePurchaseButton = default;

        [SerializeField]
        private GameObject coomingSoonPanel = default;

        [SerializeField]
        private GameObject privacyPolicySettingsButton = default;

        [SerializeField]
        private TextMeshProUGUI highscoreText = default;

        [SerializeField]
        private TextMeshProUGUI currentRankText = default;

        [SerializeField]
        private TextMeshProUGUI nextRankText = default;

        [SerializeField]
        private TextMeshProUGUI newRankIndexText = default;

        [SerializeField]
        private TextMeshProUGUI currentRankInfo = default;

        [SerializeField]
        private TextMeshProUGUI currentRankNameText = default;

        [SerializeField]
        private TextMeshProUGUI newRecordText = default;

        [SerializeField]
        private TextMeshProUGUI questCompletedText = default;

        [SerializeField]
        private TextMeshProUGUI newRankText = default;

        [SerializeField]
        private TextMeshProUGUI currencyText = default;

        [SerializeField]
        private TextMeshProUGUI resultDistanceText = default;

        [SerializeField]
        private TextMeshProUGUI resultPerfectDonutsText = default;

        [SerializeField]
        private TextMeshProUGUI resultGoodDonutsText = default;

        [SerializeField]
        private TextMeshProUGUI resultDonutsText = default;

        [SerializeField]
        private TextMeshProUGUI resultBoostsText = default;

        [SerializeField]
        private TextMeshProUGUI resultNewRecordText = default;

        [SerializeField]
        private TextMeshProUGUI resultBonusText = default;

        [SerializeField]
        private TextMeshProUGUI resultTotalText = default;

        [SerializeField]
        private TextMeshProUGUI newRankRewardText = default;

        [SerializeField]
        private TextMeshProUGUI offlineEarningsText = default;

        [SerializeField]
        private TextMeshProUGUI doubleEarningsText = default;

        [SerializeField]
        private TextMeshProUGUI motivationalText = default;

        [SerializeField]
        private TextMeshProUGUI outOfFuelText = default;

        [SerializeField]
        private TextMeshProUGUI levelCompleteText = default;

        [SerializeField]
        private TextEffectController levelStartEffectController = default;

        [SerializeField]
        private AudioClip buttonClickAudioClip = default;

        [SerializeField]
        private AudioClip levelFillAudioClip = default;

        [SerializeField]
        private AudioClip newRankAudioClip = default;

        [SerializeField]
        private Slider rankSlider = default;

        [SerializeField]
        private Image rankCarImage = default;

        [SerializeField]
        private Image logoCarImage = default;

        [SerializeField]
        private Image levelingModeImage = default;
        [SerializeField]
        private Image infiniteModeImage = default;

        /// <summary>
        /// Fraction of the remaining gap the rank bar closes per second in ShowRankInfo. It must be
        /// positive, or the fill loop never finishes.
        /// </summary>
        [SerializeField]
        private float sliderFillSpeed = default;

        /// <summary>
        /// One entry is picked at random when an infinite-mode highscore is beaten. The array must
        /// then hold at least one entry, since an empty one makes index 0 out of range.
        /// </summary>
        [SerializeField]
        private string[] motivationalTexts = default;

        private Animator thisAnimator;

        void Awake()
        {
            // The base Awake subscribes OnGameStateChange to GameManager's event, so
            // GameManager.instance must already exist when this runs.
            base.Awake();

            instance = this;

            CanvasRectTransform = GetComponent<RectTransform>();
            thisAnimator = GetComponent<Animator>();

            // The enum is stored as its int value; with no saved key the default is Buttons.
            if (PlayerPrefs.HasKey("ControlType"))
            {
                ControlType = (ControlType)PlayerPrefs.GetInt("ControlType");
            }
            else
            {
                ControlType = ControlType.Buttons;
            }
        }

        void Start()
        {
            // Appends the highscore and "m" to whatever text the label already holds in the scene.
            highscoreText.text += GlobalManagers.ScoreManager.instance.Highscore + "m";
            currencyText.text = GlobalManagers.GameCurrencyManager.instance.CurrencyAmount.ToString();

            // The "turn on" button shows while muted and the "turn off" button otherwise, so
            // exactly one of the pair is visible.
            turnOnSoundButton.SetActive(GlobalManagers.AudioManager.instance.IsMuted);
            turnOffSoundButton.SetActive(!GlobalManagers.AudioManager.instance.IsMuted);

            // Both vibration buttons and the restore button start hidden, whatever the saved
            // settings are.
            turnOffVibrationButton.SetActive(false);
            turnOnVibrationButton.SetActive(false);

            restorePurchaseButton.SetActive(false);

            // These keys act as presence flags; their values are never read. Each is cleared, and
            // its trigger fired again, by the matching button handler.
            if (PlayerPrefs.HasKey("QuestNotify"))
            {
                thisAnimator.SetTrigger(AnimatorKeys.QuestNotify);
            }
            if (PlayerPrefs.HasKey("RankNotify"))
            {
                thisAnimator.SetTrigger(AnimatorKeys.RankNotify);
            }
            GlobalManagers.GameCurrencyManager.instance.onCurrencyAmountChange += UpdateCurrencyAmount;


            // A premium player never sees the no-ads button.
            if (VoodooSauce.IsPremium())
            {
                HideNoAdsButton();
            }

            // The privacy settings button appears only where the SDK reports that GDPR applies.
            privacyPolicySettingsButton.SetActive(VoodooSauce.IsGdprApplicable());

            SetCurrentCarSprite();
        }

        private void UpdateCurrencyAmount(int amount, int difference, bool isMultiplied)
        {
            currencyText.text = amount.ToString();
        }

        /// <summary>
        /// Menu needs no work here. Game and GameOver each start a coroutine, and GameOver first
        /// sets MenuState to 2.
        /// </summary>
        protected override void OnGameStateChange(GameState gameState)
        {
            switch (gameState)
            {
                case GameState.Menu:
                    break;

                case GameState.Game:
                    StartCoroutine(StartGameCoroutine());
                    break;

                case GameState.GameOver:
                    thisAnimator.SetInteger(AnimatorKeys.MenuState, 2);
                    StartCoroutine(OnGameOverCoroutine());
                    break;
            }
        }

        IEnumerator StartGameCoroutine()
        {
            // Waits one frame, so the MenuState change and the HUD activation happen on the frame
            // after the Game state arrives.
            yield return null;
            thisAnimator.SetInteger(AnimatorKeys.MenuState, 1);


            // The tutorial opens only when all three hold: at most three sessions so far, button
            // controls, and the player cohort string "Tutorial".
            if (GlobalManagers.GameManager.instance.SessionsCount <= 3 && ControlType == ControlType.Buttons && VoodooSauce.GetPlayerCohort() == "Tutorial")
            {
                TutorialManager.instance.gameObject.SetActive(true);
            }

            if (GlobalManagers.LevelManager.instance.currentGameMode == GameMode.Leveling)
            {
                // A new banner is instantiated under this canvas on each leveling-mode start; for
                // example, level index 4 shows "LEVEL 4" in black.
                TextEffectController textEffect = Instantiate(levelStartEffectController, transform);
                textEffect.ApplyEffect("LEVEL " + GlobalManagers.LevelManager.instance.currentLevelIndex, Color.black);
            }

            // Only the selected control UI is switched on here; neither layout is switched off.
            switch (ControlType)
            {
                case ControlType.Joystick:
                    joystickControlTypeUI.SetActive(true);
                    joystickRaycastTarget.SetActive(true);
                    break;

                case ControlType.Buttons:

                    buttonsControlTypeUI.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// The whole results flow, including waiting for both skip events, must finish before the
        /// game-over notice is sent and the game restarts.
        /// </summary>
        IEnumerator OnGameOverCoroutine()
        {
            yield return StartCoroutine(ShowRankInfo());
            GlobalManagers.VoodooSauceManager.instance.OnGameOverScreenPass();
            Restart();
        }

        public void PlayButtonClickAudioClip()
        {
            GlobalManagers.AudioManager.instance.PlayOneShot(buttonClickAudioClip, 1.0f);
        }

        /// <summary>
        /// Only the first click after the flag was set does anything: it deletes the key and fires
        /// the same trigger a second time.
        /// </summary>
        public void OnRanksButtonClick()
        {
            if (PlayerPrefs.HasKey("RankNotify"))
            {
                PlayerPrefs.DeleteKey("RankNotify");
                thisAnimator.SetTrigger(AnimatorKeys.RankNotify);
            }
        }

        public void OnQuestButtonClick()
        {
            if (PlayerPrefs.HasKey("QuestNotify"))
            {
                PlayerPrefs.DeleteKey("QuestNotify");
                thisAnimator.SetTrigger(AnimatorKeys.QuestNotify);
            }
        }

        /// <summary>
        /// Losing focus or pausing the app during gameplay both open the pause screen. If both
        /// callbacks fire, Pause simply repeats the same assignments.
        /// </summary>
        void OnApplicationFocus(bool hasFocus)
        {
            if (!hasFocus)
            {
                if (GlobalManagers.GameManager.instance.CurrentGameState == GameState.Game)
                {
                    Pause();
                }
            }
        }

        void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                if (GlobalManagers.GameManager.instance.CurrentGameState == GameState.Game)
                {
                    Pause();
                }
            }
        }

        public void Pause()
        {
            pauseScreen.SetActive(true);
            // A time scale of zero stops Time.deltaTime-driven motion and scaled waits such as
            // WaitForSeconds. Unpause always restores the scale to exactly 1.
            Time.timeScale = 0;
        }

        public void Unpause()
        {
            pauseScreen.SetActive(false);
            Time.timeScale = 1;
        }

        /// <summary>
        /// Restarting from the pause screen goes through the GameOver state, so the results flow
        /// runs first and then calls Restart itself.
        /// </summary>
        public void OnRestartButtonClick()
        {
            Unpause();
            GlobalManagers.GameManager.instance.CurrentGameState = GameState.GameOver;
        }

        public void Restart()
        {
            Unpause();
            GlobalManagers.GameManager.instance.RestartGame(0f);
        }

        public void Mute()
        {
            GlobalManagers.AudioManager.instance.IsMuted = true;
            turnOnSoundButton.SetActive(true);
            turnOffSoundButton.SetActive(false);
        }

        public void UnMute()
        {
            GlobalManagers.AudioManager.instance.IsMuted = false;
            turnOnSoundButton.SetActive(false);
            turnOffSoundButton.SetActive(true);
        }

        public void EnableVibration()
        {
            VibrationManager.CanVibrate = true;
            turnOffVibrationButton.SetActive(true);
            turnOnVibrationButton.SetActive(false);
        }

        public void DisableVibration()
        {
            VibrationManager.CanVibrate = false;
            turnOffVibrationButton.SetActive(false);
            turnOnVibrationButton.SetActive(true);
        }

        /// <summary>
        /// Both selectors save immediately, but the control layout only changes at the next
        /// StartGameCoroutine.
        /// </summary>
        public void SelectButtonsControlType()
        {
            ControlType = ControlType.Buttons;
            SaveControlType();
        }
        public void SelectJoystickControlType()
        {
            ControlType = ControlType.Joystick;
            SaveControlType();
        }

        void SaveControlType()
        {
            PlayerPrefs.SetInt("ControlType", (int)ControlType);
        }

        /// <summary>
        /// Coroutine run by OnGameOverCoroutine. It shows the session popup and waits until
        /// something else deactivates it. It stops early at the last rank, and otherwise fills the
        /// rank bar from the points held before this session to the points after it. The current
        /// points and the next threshold are captured before UpdateRankInfo changes the rank data.
        /// Example: 200 current points, a threshold of 500 and 150 session points give a target of
        /// 350. The bar moves from 0.4 to 0.7, and the flow ends after the skip event. A session of
        /// 300 points reaches exactly 500 and goes on to the new-rank screen.
        /// </summary>
        public IEnumerator ShowRankInfo()
        {
            if (GlobalManagers.ScoreManager.instance.WasHighscoreBeaten && GlobalManagers.LevelManager.instance.currentGameMode == GameMode.Infinite)
            {
                // Prepends the run score to the label's existing text.
                newRecordText.text = GlobalManagers.ScoreManager.instance.Score + newRecordText.text;
                motivationalText.text = motivationalTexts[Random.Range(0, motivationalTexts.Length)];
            }

            sessionEarningPopup.SetActive(true);

            if (GlobalManagers.LevelManager.instance.currentGameMode == GameMode.Leveling && GlobalManagers.LevelManager.instance.IsLevelComplete)
            {
                outOfFuelText.text = string.Empty;
                levelCompleteText.gameObject.SetActive(true);
            }

            // The popup is closed elsewhere; this loop only polls it once per frame.
            while (sessionEarningPopup.activeInHierarchy)
            {
                yield return null;
            }

            if (GlobalManagers.RankManager.instance.IsLastRank)
            {
                yield break;
            }

            rankInfoScreen.SetActive(true);

            bool isShowingCrossPromo = false;

            // A completed quest shows its bonus points. Otherwise a cross-promotion is shown, and
            // it is hidden again after the skip event.
            if (GlobalManagers.QuestsManager.instance.QuestCompleted)
            {
                questCompletedText.gameObject.SetActive(true);
                questCompletedText.text += GlobalManagers.RankManager.QuestCompletedPoints;
            }
            else
            {
                GlobalManagers.VoodooSauceManager.ShowCrossPromo();
                isShowingCrossPromo = true;
            }

            currentRankText.text = RankManager.instance.CurrentRankIndex.ToString();
            currentRankNameText.text = RankManager.instance.CurrentRank.Settings.rankName;
            nextRankText.text = (RankManager.instance.CurrentRankIndex + 1).ToString();
            float currentPoints = RankManager.instance.CurrentRankPoints;
            float nextRankMaxPoints = RankManager.instance.NextRank.Settings.points;


            GlobalManagers.RankManager.instance.UpdateRankInfo();

            resultDistanceText.text = RankManager.MetersPoints.ToString();
            resultPerfectDonutsText.text = RankManager.PerfectDonutsPoints.ToString();
            resultGoodDonutsText.text = RankManager.GoodDonutsPoints.ToString();
            resultDonutsText.text = RankManager.PassedDonutsPoints.ToString();
            resultBoostsText.text = RankManager.BoostsPoints.ToString();
            resultNewRecordText.text = RankManager.NewRecordPoints.ToString();
            resultBonusText.text = GlobalManagers.RankManager.instance.BonusPoints.ToString();
            resultTotalText.text = GlobalManagers.RankManager.instance.SessionRankPoints.ToString();

            // nextRankPoints is the fill target, and totalRankPoints is the session total that
            // counts down in step with it.
            float nextRankPoints = currentPoints + GlobalManagers.RankManager.instance.SessionRankPoints;

            float totalRankPoints = GlobalManagers.RankManager.instance.SessionRankPoints;

            // The int casts truncate, so 199.9 points display as 199.
            currentRankInfo.text = (int)currentPoints + "/" + (int)nextRankMaxPoints;
            rankSlider.value = Mathf.Clamp01(currentPoints / nextRankMaxPoints);
            // This wait uses scaled time, so it stalls while the game is paused.
            yield return new WaitForSeconds(1.0f);

            GlobalManagers.AudioManager.instance.PlayOneShot(levelFillAudioClip, 1.0f);
            while (currentPoints < nextRankPoints - 1f)
            {
                // Each frame closes sliderFillSpeed × deltaTime of the remaining gap. With a speed
                // of 2 at 60 fps, that is about 3.3% per frame, so the fill eases out. The loop
                // stops once it is within 1 point of the target, and it is skipped entirely when
                // the session earned under 1 point.
                currentPoints = Mathf.Clamp(Mathf.Lerp(currentPoints, nextRankPoints, sliderFillSpeed * Time.deltaTime), 0, nextRankPoints);

                totalRankPoints = Mathf.Clamp(Mathf.Lerp(totalRankPoints, 0f, sliderFillSpeed * Time.deltaTime), 0f, totalRankPoints);

                currentRankInfo.text = (int)currentPoints + "/" + (int)nextRankMaxPoints;
                rankSlider.value = Mathf.Clamp01(currentPoints / nextRankMaxPoints);
                resultTotalText.text = ((int)totalRankPoints).ToString();
                yield return null;
            }

            // Snaps to the exact target after the eased fill. Clamp01 keeps the bar at 1 even if
            // the points exceed the threshold.
            currentPoints = nextRankPoints;

            currentRankInfo.text = (int)currentPoints + "/" + (int)nextRankMaxPoints;
            rankSlider.value = Mathf.Clamp01(currentPoints / nextRankMaxPoints);

            // Adds one second before the skip can be taken when a cross-promotion is on screen.
            if (isShowingCrossPromo)
            {
                yield return new WaitForSeconds(1.0f);
            }

            yield return GlobalManagers.EventsManager.instance.WaitForEvent(UIEventType.SkipCurrentRankInfo);

            if (isShowingCrossPromo)
            {
                GlobalManagers.VoodooSauceManager.HideCrossPromo();
            }

            // The new-rank screen is shown only if the filled total exactly equals the threshold
            // captured before the update, or if the last rank has now been reached.
            if (nextRankPoints != nextRankMaxPoints && !GlobalManagers.RankManager.instance.IsLastRank)
            {
                yield break;
            }

            GlobalManagers.AudioManager.instance.PlayOneShot(newRankAudioClip, 1.0f);

            rankInfoScreen.SetActive(false);
            newRankInfoScreen.SetActive(true);
            rankCarImage.sprite = GlobalManagers.RankManager.instance.CurrentRank.Settings.car.CarSprite;
            newRankIndexText.text = GlobalManagers.RankManager.instance.CurrentRankIndex.ToString();
            newRankText.text = GlobalManagers.RankManager.instance.CurrentRank.Settings.rankName;

            // The reward is the new rank index times the upgrade start price, truncated. For
            // example, 3 × 250.5 gives 751, which is added to the currency right away.
            int rankRewardAmount = (int)(GlobalManagers.RankManager.instance.CurrentRankIndex * GlobalManagers.UpgradesManager.instance.StartPrice);
            newRankRewardText.text = rankRewardAmount.ToString();
            GlobalManagers.GameCurrencyManager.instance.CurrencyAmount += rankRewardAmount;


            yield return new WaitForSeconds(1.0f);

            // The flow ends only after this second skip event, and then OnGameOverCoroutine
            // continues.
            yield return GlobalManagers.EventsManager.instance.WaitForEvent(UIEventType.SkipNewRankInfo);
		}

		/// <summary>
		/// Called from Start; it can be called again to refresh the logo after the current car
		/// changes.
		/// </summary>
		public void SetCurrentCarSprite()
		{
			logoCarImage.sprite = GlobalManagers.RankManager.instance.CurrentCarSprite;
		}

		/// <summary>
		/// Fills both the normal and the doubled amount, for example 150 and 300. No currency is
		/// granted here.
		/// </summary>
		public void ShowOfflineEarningsPopup(int currencyAmount)
        {
            OfflineEarningsText.text = currencyAmount.ToString();
            doubleEarningsText.text = (currencyAmount * 2).ToString();
            offlineEarningsScreen.SetActive(true);
        }

        /// <summary>
        /// Only opens the coming-soon panel.
        /// </summary>
        public void ShowLeaderboards()
        {
            coomingSoonPanel.SetActive(true);
        }

        public void DisableOfflineEarningsPopup()
        {
            offlineEarningsScreen.SetActive(false);
        }

        public void ApplyOfflineEarningsRewardEffect()
        {
            offlineEarningsEffect.SetActive(true);
        }

        public void OnNoAdsButtonClick()
        {
            GlobalManagers.PurchasesManager.instance.PurchaseNoAds();
        }

        public void OnRestorePurchasesButtonClick()
        {
            GlobalManagers.PurchasesManager.instance.RestorePurchases();
        }

        /// <summary>
        /// The int from the button is cast straight to GameMode. The selected mode's image turns
        /// black and the other turns grey (0.52). An id outside the two cases sets the mode but
        /// leaves both colours unchanged.
        /// </summary>
        public void SelectGameMode(int modeId)
        {
            GlobalManagers.LevelManager.instance.currentGameMode = (GameMode)modeId;
            switch (GlobalManagers.LevelManager.instance.currentGameMode)
            {
                case GameMode.Infinite:
                    infiniteModeImage.color = Color.black;
                    levelingModeImage.color = new Color(0.52f, 0.52f, 0.52f, 1);
                    break;

                case GameMode.Leveling:
                    infiniteModeImage.color = new Color(0.52f, 0.52f, 0.52f, 1);
                    levelingModeImage.color = Color.black;
                    break;
            }
        }

        public void OnPrivacyPolicySettingsButtonClick()
        {
            // The completion callback passed to the settings dialog is empty.
            VoodooSauce.ShowGDPRSettings(() =>
            {

            });
        }

        public void HideNoAdsButton()
        {
            noAdsButton.SetActive(false);
        }

        public void ShowSessionEarningsPopup()
        {
            sessionEarningPopup.SetActive(true);
        }

        public void OnOneDayAddButtonClick()
        {
            GlobalManagers.DailyRewardsManager.instance.AddOneDay();
        }
    }
}
