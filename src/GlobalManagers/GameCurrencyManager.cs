/*
 * Keeps the player's currency total, saved under the PlayerPrefs key "Currency" and loaded in
 * Start, and counts what was earned this session. Every change goes through the CurrencyAmount
 * setter, which scales the change by a temporary multiplier while in the Game state, clamps the
 * result at zero, saves it and raises onCurrencyAmountChange. Daily reward claims add through the
 * same setter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utilities;

namespace GlobalManagers {
	public class GameCurrencyManager : MonoBehaviour {
		public static GameCurrencyManager instance;

		private int currencyAmount;

		private int multiplier;
		public Action<int, int, bool> onCurrencyAmountChange;

		private void Awake() {
			instance = this;

			multiplier = 1;
		}

		private void Start() {
			CurrencyAmount = PlayerPrefs.HasKey("Currency") ? PlayerPrefs.GetInt("Currency") : 0;
			SessionCurrencyAmount = 0;

			DailyRewardsManager.instance.onRewardClaim += OnRewardClaim;
		}

		public int CurrencyAmount {
			get { return currencyAmount; }
			set {
				if (GameManager.instance.CurrentGameState == GameState.Game) {
					SessionCurrencyAmount += value - currencyAmount;

					// Example: with a total of 100 and multiplier 2, setting 110 stores 120, while
					// the session count above gets only the unscaled 10.
					value = currencyAmount + (value - currencyAmount) * multiplier;
					
				}
				if (value < 0) {
					value = 0;
				}
				PlayerPrefs.SetInt("Currency", value);
				if (onCurrencyAmountChange != null) {
					onCurrencyAmountChange(value, value - currencyAmount, multiplier != 1);
				}
				currencyAmount = value;
			}
		}

		public int SessionCurrencyAmount { get; private set; }

		private void OnRewardClaim(Reward reward) {
			if (reward.Amount > 0) {
				CurrencyAmount += reward.Amount;
			}
		}

		public void ApplyMultiplier(int multiplier, float duration) {
			this.multiplier = multiplier;
			StartCoroutine(MultiplierCoroutine(duration));
		}

		IEnumerator MultiplierCoroutine(float duration) {
			yield return new WaitForSeconds(duration);
			multiplier = 1;
			UI.CurrencyMultiplierTextEffect.instance.IsPerformingEffect = false;
		}
	}
}
