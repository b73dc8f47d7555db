/*
 * Currency multiplier pickup. After the base pickup steps, it passes the multiplier and duration
 * set in the inspector to GameCurrencyManager and plays the multiplier text effect.
 */
using UnityEngine;

using GlobalManagers;
using UI;

namespace Game.Boosts
{
    public class MultiplierBoost : Boost
    {
        [SerializeField]
        private int multiplier;

        [SerializeField]
        private float duration;

        protected override void ApplyBoost()
        {
            base.ApplyBoost();

            GameCurrencyManager.instance.ApplyMultiplier(multiplier, duration);
            CurrencyMultiplierTextEffect.instance.ApplyEffect();
        }
    }
}
