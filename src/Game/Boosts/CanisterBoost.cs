/*
 * Fuel canister pickup. After the base pickup steps, it notifies onCanisterPick listeners, refills
 * the car's tank to its maximum and shows the HUD fuel-add effect.
 */
using System;
using UnityEngine;

using UI;

namespace Game.Boosts
{
    public class CanisterBoost : Boost
    {
        public static Action onCanisterPick;

        protected override void ApplyBoost()
        {
            base.ApplyBoost();

            if (onCanisterPick != null)
                onCanisterPick();

            CarController.instance.FillTank();
            HUDManager.instance.InstantiateFuelAddEffect(true, false);
        }
    }
}
