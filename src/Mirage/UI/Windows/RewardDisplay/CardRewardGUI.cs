/*
 * Shows the cards of a CardRewardList one after another. It alternates between the scene's card
 * holder and one clone of it, so the next card can come in while the previous one is still hiding.
 * Each card waits for a continue press before its hide starts. HideEnumerator waits for the last
 * hide and then deactivates both holders.
 */
using System.Collections;
using System.Collections.Generic;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Rewards;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
	public class CardRewardGUI : BaseRewardGUI
	{
		[SerializeField]
		private CardOpeningAnimatorController cardHolderAnimator;
		/// <summary>
		/// Holds the serialized holder at index 0 and its clone at index 1; the array is created
		/// once, on the first window initialization.
		/// </summary>
		private CardOpeningAnimatorController[] animationHolders;

		enum CardShowState
		{
			Showing,
			Waiting,
			Hiding
		}

		private CardShowState currentState = CardShowState.Waiting;
		private ChestOpeningController chestController;

		// Serialized fields
		[SerializeField]
		private AudioGroup swipeSound;
		private CardRewardList reward;
		private ServiceReference<VisualsManager> visualsManager;
		private int currentIndex;
		private RewardContext currentContext;
		private ServiceReference<ICardConfigManager> cardConfigManager;

		public override void OnWindowInitialized(Window window)
		{
			base.OnWindowInitialized(window);

			if (animationHolders == null)
			{
				InstantiateCardAnimators();
			}
		}

		private void InstantiateCardAnimators()
		{
			// The clone takes the original's parent and local transform and stays inactive until a
			// card is shown on it.
			var cardHolderInstance = Instantiate(cardHolderAnimator);
			cardHolderInstance.transform.parent = cardHolderAnimator.transform.parent;
			cardHolderInstance.transform.localPosition = cardHolderAnimator.transform.localPosition;
			cardHolderInstance.transform.localRotation = cardHolderAnimator.transform.localRotation;
			cardHolderInstance.transform.localScale = cardHolderAnimator.transform.localScale;
			cardHolderInstance.gameObject.SetActive(false);

			animationHolders = new CardOpeningAnimatorController[2];
			animationHolders[0] = cardHolderAnimator;
			animationHolders[1] = cardHolderInstance;
		}

		public override void Setup(Reward currentReward)
		{
			// Any other Reward type makes this cast throw InvalidCastException.
			this.reward = (CardRewardList)currentReward;
		}

		public override void SetContext(RewardContext context, ChestOpeningController chestController)
		{
			currentContext = context;
			this.chestController = chestController;
		}

		public override IEnumerator ShowEnumerator()
		{
			for (var i = 0; i < reward.CardRewards.Count; i++)
			{
				// Cards alternate between holders: cards 0, 1 and 2 use holders 0, 1 and 0.
				currentIndex = i % animationHolders.Length;

				var reward = this.reward.CardRewards[i];
				var cardTemplate = cardConfigManager.Reference.GetCardTemplate(reward.TemplateId);

				var controller = animationHolders[currentIndex];
				controller.gameObject.SetActive(true);
				controller.transform.SetAsFirstSibling();

				controller.SetContext(currentContext);

				controller.DisplayCard(new CardToRewardData()
				{
					CardTemplate = cardTemplate,
					CardType = cardTemplate.CardType,
					CardRarity = cardTemplate.Rarity,
					CardKingdom = cardTemplate.Kingdom,
					IsNewCard = reward.NewCard
				});

				PlaySwipeSound();
				controller.gameObject.SetActive(false);
				controller.gameObject.SetActive(true);

				controller.ShowCardDetails();
				currentState = CardShowState.Showing;
				yield return controller.ShowCardIn();
				currentState = CardShowState.Waiting;

				yield return WaitForUserInput();

				currentState = CardShowState.Hiding;
				// Not awaited: the hide runs on its own while the loop moves to the next card on
				// the other holder.
				controller.HideCard();
			}
		}

		public override IEnumerator HideEnumerator()
		{
			// Waits for the hide of the holder used last. If that holder never hid a card,
			// CurrentRoutine is null and this only waits a frame.
			yield return animationHolders[currentIndex].CurrentRoutine;

			for (var j = 0; j < animationHolders.Length; j++)
			{
				animationHolders[j].gameObject.SetActive(false);
			}
		}

		private void PlaySwipeSound()
		{
			swipeSound.PlayRandom();
		}
	} // End of class.
} // End of namespace
