/*
 * Checks every frame and shows its blocking Image only while VoodooSauceManager reports no
 * rewarded video available.
 */
using UnityEngine;
using UnityEngine.UI;
using GlobalManagers;

namespace UI
{
    [RequireComponent(typeof(Image))]
    public class ShowAdButtonBlock : MonoBehaviour
    {
        Image thisImage;

        private void Awake()
        {
            thisImage = GetComponent<Image>();
        }

        void Update()
        {
            thisImage.enabled = VoodooSauceManager.IsRewardedVideoAvailable ? false : true;
        }
    }
}
