/*
 * Keeps the in-game HUD in sync with the quest, score, currency, fever and fuel systems. Start
 * subscribes handlers to their events, so those managers' static instances must already be set by
 * then. Awake publishes this object as the static instance that other code uses to reach the
 * pop-up methods. Update eases the fuel slider toward TargetFuelTankVolume, which other code sets,
 * and switches a flashing coroutine on or off around redFuelThreshold. Pick-up pop-ups are pooled
 * objects reparented under this HUD.
 */
using Game;
using GlobalManagers;
using ScriptableObjects;
using Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class HUDManager : MonoBehaviour
    {
        public static HUDManager instance;

        [SerializeField]
        private TextMeshProUGUI questText;

        [SerializeField]
        private TextMeshProUGUI scoreText;

        [SerializeField]
        private TextMeshProUGUI currencyText;

        [SerializeField]
        private Slider fuelTankVolumeSlider;

        [SerializeField]
        private float fuelTankVolumeImageFillSpeed;

        [SerializeField]
        private Image fillSliderImage;

        [SerializeField]
        private float redFuelThreshold;

        [SerializeField]
        private GameObject fuelAddTextEffectPrefab;

        [SerializeField]
        private GameObject moneyAddTextEffectPrefab;

        /// <summary>
        /// Set from outside; Update eases the slider toward it instead of jumping.
        /// </summary>
        public float TargetFuelTankVolume { get; set; }

        [SerializeField]
        private GameObject feverModeBG;

        [SerializeField]
        private GameObject[] feverInfoCells;

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            QuestsManager.instance.onQuestComplete += OnQuestComplete;
            Quest.onQuestCompletionUpdate += OnQuestCompletionUpdate;

            ScoreManager.instance.onScoreChange += OnScoreChange;

            GameCurrencyManager.instance.onCurrencyAmountChange += UpdateCurrencyText;

            FeverModeController.onPerfectComboUpdate += OnPerfectComboUpdate;

            feverModeBG.SetActive(true);
            scoreText.text = "0m";

            currencyText.text = GameCurrencyManager.instance.CurrencyAmount.ToString();
        }

        private void OnPerfectComboUpdate(int perfectCount)
        {

            // Lights the first perfectCount cells, so 2 of 5 cells shows cells 0 and 1; zero or
            // less hides all, and more than the array length shows all.
            for (int i = 0; i < feverInfoCells.Length; i++)
            {
                feverInfoCells[i].SetActive(i < perfectCount);
            }
        }

        private void UpdateCurrencyText(int amount, int difference, bool isMultiplied)
        {
            currencyText.text = amount.ToString();
        }

        private void OnScoreChange(int value, int difference)
        {
            scoreText.text = value + "m";
        }

        private void OnQuestCompletionUpdate(string completion)
        {
            questText.text = completion;
        }

        private void OnQuestComplete()
        {
            questText.text = "MISSION COMPLETED";
        }

        private void Update()
        {
            // Each frame moves a fraction speed × deltaTime of the remaining gap, so the fill
            // slows as it nears the target; Mathf.Lerp clamps that fraction to 1, which snaps it
            // there.
            fuelTankVolumeSlider.value = Mathf.Lerp(fuelTankVolumeSlider.value, TargetFuelTankVolume, fuelTankVolumeImageFillSpeed * Time.deltaTime);

            if (TargetFuelTankVolume <= redFuelThreshold && !isRedFuelCoroutineRunning)
            {
                // Started by name so the StopCoroutine call below can stop it by the same name.
                // The coroutine sets the flag before its first yield, so it does not start twice.
                StartCoroutine("RedFuelCoroutine");
            }
            else if (TargetFuelTankVolume > redFuelThreshold && isRedFuelCoroutineRunning)
            {
                StopCoroutine("RedFuelCoroutine");
                // Stopping leaves whatever colour the flash had reached, so it is reset here.
                fillSliderImage.color = Color.black;
                isRedFuelCoroutineRunning = false;
            }
        }


        private bool isRedFuelCoroutineRunning;

        private System.Collections.IEnumerator RedFuelCoroutine()
        {
            isRedFuelCoroutineRunning = true;
            bool fadeToBlack = false;

            while (true)
            {
                float time = 0;

                // Starts false and flips first, so the flash first fades toward black, then red,
                // switching every 0.3 seconds.
                fadeToBlack = !fadeToBlack;

                while (time < 0.3f)
                {
                    // The rate of 7 × deltaTime covers only part of the gap in 0.3 s, so the
                    // colour may not fully reach black or red.
                    fillSliderImage.color = Color.Lerp(fillSliderImage.color, fadeToBlack ? Color.black : Color.red, 7 * Time.deltaTime);
                    time += Time.deltaTime;

                    yield return null;
                }
            }
        }

        public void InstantiateFuelAddEffect(bool isFullTank, bool isPerfect, float fuelAmount = 0)
        {
            TextEffectController effect = ObjectPool.instance.GetPooledObject(fuelAddTextEffectPrefab)
                                                            .GetComponent<TextEffectController>();

            effect.transform.SetParent(this.transform);
            effect.gameObject.SetActive(true);

            if (isFullTank)
            {
                effect.ApplyEffect("FULL TANK", Color.black);
            }
            else
            {
                // The cast truncates, so a fuelAmount of 0.5 shows "+17".
                effect.ApplyEffect("+" + (int)(fuelAmount * 35) + "\n<size=90>FUEL", Color.black);
            }
        }

        /// <summary>
        /// Uses the same pooling and parenting steps as the fuel pop-up; 5 coins shows "+5$".
        /// </summary>
        public void InstantiateDollarPickEffect(int coinsAmount)
        {
            TextEffectController effect = ObjectPool.instance.GetPooledObject(moneyAddTextEffectPrefab)
                                                .GetComponent<TextEffectController>();

            effect.transform.SetParent(this.transform);
            effect.gameObject.SetActive(true);

            effect.ApplyEffect("+" + coinsAmount + "$", Color.black);
        }
    }
}
