/*
 * Magnet pickup. It runs the base pickup steps, notifies onMagnetBoostPick listeners, then asks
 * the car to enable its magnet field, which CarController skips if the field is already active.
 */
using System;
using UnityEngine;

namespace Game.Boosts
{
    public class MagnetBoost : Boost
    {
        public static Action onMagnetBoostPick;

        protected override void ApplyBoost()
        {
            base.ApplyBoost();

            if (onMagnetBoostPick != null)
                onMagnetBoostPick();

            CarController.instance.EnableMagnetField();
        }
    }
}
