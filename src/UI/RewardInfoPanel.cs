/*
 * Fills and shows a popup for one Reward. A positive amount shows the counted image with its
 * number; any other amount shows the single image with empty text. Both images are set on every
 * call, so one panel can be reused for different rewards.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Utilities;

namespace UI
{
    public class RewardInfoPanel : MonoBehaviour
    {
        [SerializeField]
        Image singleRewardImage;
        [SerializeField]
        Image multipleRewardImage;
        [SerializeField]
        TextMeshProUGUI amountText;

        public void ShowPanel(Reward reward)
        {
            if(reward.Amount > 0)
            {
                amountText.text = reward.Amount.ToString();
                multipleRewardImage.enabled = true;
                multipleRewardImage.sprite = reward.Sprite;
                singleRewardImage.enabled = false;
            }
            else
            {
                amountText.text = string.Empty;
                multipleRewardImage.enabled = false;
                singleRewardImage.enabled = true;
                singleRewardImage.sprite = reward.Sprite;
            }

            // The panel is made visible only after its content has been set.
            gameObject.SetActive(true);
        }
    }
}
