/*
 * Holds the game-wide state and broadcasts each change through onGameStateChange, which other
 * managers subscribe to. Awake resets static gameplay counters and event hooks, binds Escape and
 * Space through InputManager and loads the saved session count. Start moves the game to Menu, and
 * Space moves it to Game. RestartGame reloads the active scene, so every scene object runs Awake
 * again.
 */
using System;
using Game;
using Game.Boosts;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utilities;

namespace GlobalManagers
{
    public class GameManager : MonoBehaviour
    {
        public static GameManager instance;

        [SerializeField] private GameObject player;

        private Utilities.GameState currentGameState;
        public Utilities.GameState CurrentGameState
        {
            get { return currentGameState; }
            // Listeners are called before the field is written, so reading CurrentGameState inside
            // a handler still gives the old state; no call is made when the value is unchanged,
            // but the switch below still runs.
            set
            {
                if (currentGameState != value && onGameStateChange != null)
                    onGameStateChange(value);

                currentGameState = value;

                switch (currentGameState)
                {
                    case Utilities.GameState.Game:
                        player.SetActive(true);

                        // Entering Game bumps the static per-run counter and the count persisted
                        // under "SC", which Awake reads back as SessionsCount.
                        GameStartsCount++;
                        PlayerPrefs.SetInt("SC", ++SessionsCount);

                        break;

                    default: break;
                }
            }
        }

        public System.Action<Utilities.GameState> onGameStateChange;

        public bool IsQuiting { get; private set; }

        public static bool CanSpawn
        {
            get
            {
                return instance.CurrentGameState != Utilities.GameState.GameOver && !instance.IsQuiting && !LevelManager.instance.IsLevelEnd;
            }
        }

        public int SessionsCount { get; private set; }
        public static int GameStartsCount { get; private set; }

        void Awake()
        {
            instance = this;

            // Static fields outlive the scene reload done by RestartWithDelay, so counters and
            // event hooks are cleared here; without this, handlers of destroyed objects from the
            // previous scene would stay subscribed.
            Boost.applyedBoostsCount = 0;
            DonutController.goodPassedDonuts = 0;
            DonutController.passedDonuts = 0;
            DonutController.perfectPassedDonuts = 0;

            DonutController.onDonutComplete = null;
            MagnetBoost.onMagnetBoostPick = null;
            DriftPointController.onDriftPointPick = null;
            CanisterBoost.onCanisterPick = null;
            DollarController.onDollarPick = null;

            FeverModeController.onFeverModeStart = null;
            FeverModeController.onFeverModePreEnd = null;
            FeverModeController.onFeverModeEnd = null;
            FeverModeController.onPerfectComboUpdate = null;
            ScriptableObjects.Quest.onQuestCompletionUpdate = null;

            // Requires InputManager.Awake to have run already, since its instance and dictionary
            // are used here.
            InputManager.instance.Subscribe(KeyCode.Escape, QuitApplication);
            InputManager.instance.Subscribe(KeyCode.Space, StartGame);

            SessionsCount = PlayerPrefs.HasKey("SC") ? PlayerPrefs.GetInt("SC") : 0;

            if (SessionsCount == 5)
                LocalNotificationsManager.RegisterForNotifications();

            Application.targetFrameRate = 60;
            QualitySettings.vSyncCount = 0;
        }

        void Start()
        {
            SocialManager.Authenticate();
            CurrentGameState = Utilities.GameState.Menu;
            // Raised explicitly so listeners get Menu even if the setter skipped the call because
            // the state already was Menu.
            if (onGameStateChange != null)
                onGameStateChange(CurrentGameState);
        }

        void StartGame()
        {
            CurrentGameState = Utilities.GameState.Game;

            InputManager.instance.Unsubscribe(KeyCode.Space, StartGame);
        }

        public void RestartGame(float delay = 0)
        {
            Invoke("RestartWithDelay", delay);
        }

        void RestartWithDelay()
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        void QuitApplication()
        {
            // Escape pauses during play, is ignored on the game over screen, and quits from any
            // other state, setting IsQuiting so CanSpawn turns false.
            switch (CurrentGameState)
            {
                case Utilities.GameState.Game:
                    UIManager.instance.Pause();
                    break;

                case Utilities.GameState.GameOver:

                    break;

                default:
                    IsQuiting = true;
                    Application.Quit();
                    break;
            }
        }
    }
}
