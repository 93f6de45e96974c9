/*
 * Shows a single Reward. Initialize stores it and classifies it as a card, a pack (Book) or
 * another reward. Display asks the reward for its visual GameObject, parents it under
 * rewardVisualsParent and fills the amount label. A null reward hides the object, while a reward
 * without visuals leaves its active state unchanged.
 */
using Pelsara.Mirage.Quest;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.UI.Windows;
using Pelsara.Mirage.UI.Widgets.Popups;
using UnityEngine;
using Pelsara.Framework.Core.ServiceLocator;
using UnityEngine.Serialization;
using TMPro;
using Pelsara.Framework.Localization;

namespace Pelsara.Mirage.UI.Visualizers
{
    public class RewardVisualizer : MonoBehaviour, IDataVisualizer<Reward>
    {
        [SerializeField]
        private TextMeshProUGUI amountText;
        [SerializeField]
        private Transform rewardVisualsParent;

        private Reward reward;
        private GameObject visuals;
        
        private ServiceReference<ILocalizationService> localization;

        private RewardVisualType rewardVisualType;

        public void Display()
        {
            if (reward == null)
            {
                gameObject.SetActive(false);
                return;
            }

            DefaultDisplay();
        }

        void DefaultDisplay()
        {
            visuals = reward.GetVisuals();

            if (visuals == null)
            {
                return;
            }

            // Parented without keeping its world position, then centred on the parent's origin.
            visuals.transform.SetParent(rewardVisualsParent, false);
            visuals.transform.localPosition = Vector3.zero;
            if (amountText != null)
            {
                // The amount shows only above one; an amount of 3 reads " X " followed by the
                // localized form of 3.
                amountText.gameObject.SetActive(reward.Amount > 1);
                amountText.text = " X " + localization.Reference.LocalizeNumber(reward.Amount);
            }

            gameObject.SetActive(true);
        }

        public void Reset()
        {
        }

        public void Release()
        {
            if (reward != null)
            {
                // Hands the visuals back to the reward that produced them in DefaultDisplay.
                reward.ReleaseVisuals();
            }
        }

        public void Create()
        {
        }

        public void Initialize(Reward reward)
        {
            this.reward = reward;

            if (reward is CardReward)
            {
                rewardVisualType = RewardVisualType.Card;
            }
            else if (reward is PackReward)
            {
                rewardVisualType = RewardVisualType.Book;
            }
            else
            {
                rewardVisualType = RewardVisualType.Default;
            }
        }

        private enum RewardVisualType
        {
            Default,
            Book,
            Card
        }
    }
}
