/*
 * Sets up one daily reward tile from a Reward. It sets the day label, shows either the counted
 * image with its amount or the single image, and applies a look for the reward's state. Claimed
 * tiles get a checkmark and the locked background colour, upcoming ones get a lock and the same
 * colour, and claimable ones keep the prefab's look. The images are only ever enabled here, never
 * disabled.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace UI
{
    public class RewardElement : MonoBehaviour
    {
        [SerializeField]
        TextMeshProUGUI dayText;
        [SerializeField]
        TextMeshProUGUI amountText;

        [SerializeField]
        Image backgroundImage;
        [SerializeField]
        Image multipleRewardImage;
        [SerializeField]
        Image singleRewardImage;
        [SerializeField]
        Image checkmarkImage;
        [SerializeField]
        Image lockImage;

        [SerializeField]
        Color lockedBackgroundColor;

        public void Initialize(Reward reward)
        {
            // The size tag applies to the rest of the text, so the day number shows at size 70
            // below "Day".
            dayText.text = "Day\n<size=70>" + reward.Day;

            // An amount of 0 or less means a single item shown without a count.
            if(reward.Amount > 0)
            {
                amountText.text = reward.Amount.ToString();
                multipleRewardImage.sprite = reward.Sprite;
                multipleRewardImage.enabled = true;
            }
            else
            {
                singleRewardImage.sprite = reward.Sprite;
                singleRewardImage.enabled = true;
            }

            switch (reward.State)
            {
                case RewardState.Claimed:
                    checkmarkImage.enabled = true;
                    backgroundImage.color = lockedBackgroundColor;
                    break;
                case RewardState.Claimable:
                    break;
                case RewardState.Upcoming:
                    lockImage.enabled = true;
                    backgroundImage.color = lockedBackgroundColor;
                    break;
            }
        }
    }
}
