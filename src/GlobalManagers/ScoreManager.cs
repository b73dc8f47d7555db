/*
 * Keeps the current run's score, the saved high score and a saved running average, all loaded in
 * Awake. Score changes are accepted only while in Game and are reported through onScoreChange and
 * onHighscoreBeat. On GameOver the run is added to the totals and a new high score is stored.
 */
using UnityEngine;

namespace GlobalManagers
{
    public class ScoreManager : MonoBehaviour
    {
        public static ScoreManager instance;
    
        [SerializeField] private AudioClip scoreBeatAudioClip;
        
        public bool WasHighscoreBeaten { get; private set; }
        public bool WasAverageScoreBeaten { get; private set; }

        public int Highscore
        {
            get; private set;
        }

        public int AverageScore
        {
            get; private set;
        }

        private int score;
        public int Score
        {
            get { return score; }
            set
            {
                // Writes outside Game are dropped without notifying, so the reset in Start only
                // takes effect if the state is already Game.
                if (GameManager.instance.CurrentGameState != Utilities.GameState.Game)
                    return;

                // Handlers get the new score and the change, e.g. going from 10 to 13 passes 13
                // and 3.
                if (onScoreChange != null)
                    onScoreChange(value, value - score);

                score = value;

                // Fires on the update that makes score exactly Highscore + 1, e.g. 41 after a best
                // of 40; with no saved best it never fires.
                if (score == Highscore + 1 && Highscore != 0)
                {
                    WasHighscoreBeaten = true;

                    AudioManager.instance.PlayOneShot(scoreBeatAudioClip);

                    if (onHighscoreBeat != null)
                        onHighscoreBeat();
                }
            }
        }
        
        private int totalScore;
        private int scoresCount;

        public System.Action<int, int> onScoreChange;
        public System.Action onHighscoreBeat;

        void Awake()
        {
            instance = this;

            Highscore = PlayerPrefs.HasKey("Highscore") ? PlayerPrefs.GetInt("Highscore") : 0;

            totalScore = PlayerPrefs.HasKey("TotalScore") ? PlayerPrefs.GetInt("TotalScore") : 0;
            scoresCount = PlayerPrefs.HasKey("ScoresCount") ? PlayerPrefs.GetInt("ScoresCount") : 0;

            // Integer division: a total of 250 over 3 runs gives 83.
            AverageScore = scoresCount == 0 ? 0 : totalScore / scoresCount;

            GameManager.instance.onGameStateChange += OnGameStateChange;
        }

        void OnGameStateChange(Utilities.GameState gameState)
        {
            if (gameState != Utilities.GameState.GameOver)
                return;

            scoresCount++;
            totalScore += score;
            
            PlayerPrefs.SetInt("ScoresCount", scoresCount);
            PlayerPrefs.SetInt("TotalScore", totalScore);


            if (score > AverageScore)
                WasAverageScoreBeaten = true;

            if (score > Highscore)
            {
                Highscore = score;
                PlayerPrefs.SetInt("Highscore", Highscore);
            }
        }

        void Start()
        {
            Score = 0;
        }
    }
}
