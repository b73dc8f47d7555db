/*
 * Tracks the saved level index and the distance that level requires in Leveling mode. Entering
 * Game places the level-end marker at LevelDistance, and reaching GameOver with IsLevelComplete
 * set advances the index and saves it under "CLI". IsLevelEnd tells GameManager.CanSpawn when
 * spawning should stop.
 */
using Game;
using UnityEngine;
using Utilities;

namespace GlobalManagers
{
    public class LevelManager : GameStateChangeListener
    {
        public static LevelManager instance;

        [SerializeField] private LevelEndManager levelEndManager;

        [SerializeField] private float minDistance;
        [SerializeField] private float distancePerLevel;
        [SerializeField] private float spawnOffsetFromLevelEnd;

        public int currentLevelIndex { get; private set; }

        public GameMode currentGameMode { get; set; }

        public float LevelDistance { get; private set; }

        public bool IsLevelEnd
        {
            get
            {
                // True only in Leveling mode once the spawn height passes LevelDistance minus
                // spawnOffsetFromLevelEnd, e.g. beyond 800 - 50 = 750.
                return Spawner.instance != null && currentGameMode == GameMode.Leveling && Spawner.instance.CurrentSpawnHeight > LevelDistance - spawnOffsetFromLevelEnd;
            }
        }

        public bool IsLevelComplete
        {
            get; set;
        }

        void Awake()
        {
            base.Awake();

            instance = this;

            currentLevelIndex = PlayerPrefs.HasKey("CLI") ? PlayerPrefs.GetInt("CLI") : 1;
            // Distance grows linearly with level: minDistance 500, distancePerLevel 100 and index
            // 3 give 800; an unsaved index starts at 1.
            LevelDistance = minDistance + currentLevelIndex * distancePerLevel;
            currentGameMode = GameMode.Leveling;
        }

        protected override void OnGameStateChange(Utilities.GameState gameState)
        {
            if (currentGameMode == GameMode.Leveling)
            {
                switch (gameState)
                {
                    case Utilities.GameState.Game:
                        levelEndManager.gameObject.SetActive(true);
                        levelEndManager.SetPosition(LevelDistance);
                        break;

                    case Utilities.GameState.GameOver:
                        if (IsLevelComplete)
                            PlayerPrefs.SetInt("CLI", ++currentLevelIndex);
                        break;

                    default: break;
                }
            }
        }
    }
}
