/*
 * Drives the upgrade (fuse) action for a card in the card-action panel. UpdateDisplay shows
 * experience and wildcard progress and pulses the highlight when CanUpgrade holds. CanUpgrade
 * recomputes the wildcard and gold costs into shared fields that the click handler reads. Clicking
 * upgrades at once when both costs are zero, and otherwise asks for confirmation in a cost popup.
 * Confirming either shows a shortfall popup and resets the fuse animation, or sends the fuse
 * request and plays the fuse animation with draining bars. The action completes with the server's
 * reported success when the animation ends.
 */
using System;
using DG.Tweening;
using Pelsara.Framework;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Configs.General;
using Pelsara.Mirage.Data;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.UI.Widgets.Popups;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows
{
	public class UpgradeCardActionGUI : BaseCardActionGUI
	{
		protected override bool ShouldBeDisplayed
		{
			get
			{
				// Shown only for cards in the collection below level 5.
				return collectionManager.Reference.Contains(this.card.CardTemplate.Id) && this.card.Level < 5;
			}
		}

		private ServiceLocator.ServiceReference<IWindowService> windowService;

		private ServiceLocator.ServiceReference<MultiplayerService> multiplayerService;

		private ServiceLocator.ServiceReference<Pelsara.Framework.Localization.ILocalizationService> localization;

		private int goldCost;

		private int wildcardCost;

		private int wildcardDepleteAmount;

		private int cardDepleteAmount;

		private int currentExperience;

		[SerializeField]
		private AudioGroup onFuseAudio;

		protected override void OnClickOnActionButton()
		{
			cardFuseAnimatorController.Setup(this.card);
			// goldCost and wildcardCost are the values last stored by CanUpgrade or UpdateDisplay.
			// When both are zero the popup is skipped.
			if (goldCost == 0 && wildcardCost == 0)
			{
				this.OnConfirmCardUpgrade();
				return;
			}
			carousel.GoToIndex(this.card.Level - 1, true, false, true);
			string messageKey = "";
			// A wildcard cost takes priority for the message. Only a gold-only upgrade gets the
			// confirmation text formatted with the currency name and the gold amount.
			if (wildcardCost > 0)
			{
				messageKey = localization.Reference.GetString("cardinfo_wildcardmessage", null);
			}
			else
			{
				messageKey = localization.Reference.GetString("shop_confirmquestion", null);
				messageKey = string.Format(messageKey, localization.Reference.GetString("resource-soft", null), this.goldCost);
			}
			this.popupCardActionCostGUI.Show(
				localization.Reference.GetString("cardinfo_upgradetitle", null),
				messageKey,
				localization.Reference.GetString("cardinfo_upgrade", null),
				new Action(this.OnConfirmCardUpgrade),
				new Action(this.OnCancelCardUpgrade),
				true,
				this.goldCost,
				this.wildcardCost
			);
		}

		private void OnCancelCardUpgrade()
		{
			cardFuseAnimatorController.Restart();
			CompleteAction(false);
		}

		private void OnConfirmCardUpgrade()
		{
			int num;
			// On failure, num holds the shortfall: missing wildcards if those fall short,
			// otherwise missing gold.
			if (!CanUpgrade(out num))
			{
				int fuseRatio = GeneralConfig.GetFuseRatio(this.card.Rarity);
				int amount = resourceService.Reference.GetAmount<WildCard>();
				// Wildcards cover the missing experience times the rarity's fuse ratio. For
				// example, target 10, current 6 and ratio 2 give a cost of 8. An experience
				// surplus clamps to 0.
				this.wildcardCost = Mathf.Max(0, this.card.TargetExperience - this.card.CurrentExperience) * fuseRatio;
				if (amount < this.wildcardCost)
				{
					InfoPopupConfigItem.InsufficientCopies.Data.OverrideButton1Callback(delegate
					{
						ShopWindow.Show(ShopCategory.Packs);
					}).Show();
				}
				else
				{
					string softCurrencyLabel = localization.Reference.GetString("resource-soft", null).ToLower();
					InfoPopupConfigItem.InsufficientCoins.Data.OverrideTitleFormatArguments(new object[]
					{
						softCurrencyLabel
					}).OverrideMessageFormatArguments(new object[]
					{
						softCurrencyLabel,
						num
					}).OverrideButton1Callback(delegate
					{
						ShopWindow.Show(ShopCategory.SoftCurrency);
					}).OverrideButton1LabelFormatArguments(new object[]
					{
						softCurrencyLabel
					}).Show();
				}
				this.cardFuseAnimatorController.Restart();
				return;
			}
			this.StartAction();
			bool wasSuccessfull = false;
			// The listener is registered before SendFuseCard, so the reply is captured. Its
			// outcome is read only when the fuse animation finishes.
			multiplayerService.Reference.ListenOnce<CardFusedListener>().Then(delegate
			{
				wasSuccessfull = true;
			}).Catch(delegate
			{
				wasSuccessfull = false;
			});
			this.multiplayerService.Reference.SendFuseCard(this.card.CardTemplate.Id);
			this.carousel.GoToIndex(this.card.Level - 1, true, false, false);
			this.actionButton.interactable = false;
			actionButtonCanvasGroup.DOFade(0.0f, 0.5f);
			onFuseAudio.PlayRandom(0);
			this.cardFuseAnimatorController.PlayFuseAnimation(new Action(this.OnCardReadyToBeReplaced), delegate
			{
				this.CompleteAction(wasSuccessfull);
				this.actionButton.interactable = true;
			});
			// Drains the displayed experience from current to current minus target over one
			// second. For example, 12 of 10 counts down to 2, while 6 of 10 heads to -4 and is
			// shown as 0 by OnDepleteUpdate.
			this.cardDepleteAmount = this.card.CurrentExperience;
			this.wildcardDepleteAmount = this.wildcardCost;
			DOTween.To(() => cardDepleteAmount, delegate(int x) { this.cardDepleteAmount = x; }, cardDepleteAmount - card.TargetExperience, 1f).OnUpdate(new TweenCallback(this.OnDepleteUpdate));
			DOTween.To(() => wildcardDepleteAmount, delegate(int x) { this.wildcardDepleteAmount = x; }, 0, 1f);
			fuseBarFill.DOFillAmount(0f, 1f);
			wildcardBarFill.DOFillAmount(0f, 1f);
		}

		private void OnDepleteUpdate()
		{
			// Clamps at 0 because the tween can go negative when experience was below target.
			this.fuseBarText.text = string.Format("{0}/{1}", Mathf.Clamp(cardDepleteAmount, 0, int.MaxValue), this.card.TargetExperience);
		}

		private void OnCardReadyToBeReplaced()
		{
			this.carousel.GoToIndex(this.card.Level - 1, false, false, true);
		}

		protected override void UpdateDisplay()
		{
			base.UpdateDisplay();
			this.currentExperience = this.card.CurrentExperience;
			int fuseRatio = GeneralConfig.GetFuseRatio(this.card.Rarity);
			int amount = this.resourceService.Reference.GetAmount<WildCard>();
			// Same wildcard cost formula as CanUpgrade, repeated here so the bar has a fresh value
			// before the delayed pulse check runs.
			this.wildcardCost = Mathf.Max(0, this.card.TargetExperience - this.card.CurrentExperience) * fuseRatio;
			this.fuseBarText.text = string.Format("{0}/{1}", this.currentExperience, this.card.TargetExperience);
			this.fuseBarFill.DOFillAmount(this.card.ExperienceProgress, 0.5f);
			// The divisor is at least 1 to avoid division by zero. For example, 4 wildcards
			// against a cost of 8 fill the bar halfway; with a cost of 0 the fill is the raw
			// amount, which the Image clamps to 0..1.
			this.wildcardBarFill.DOFillAmount(amount / (float)Mathf.Max(this.wildcardCost, 1), 0.5f);
			Routine.WaitForNumberOfFrames(2, delegate
			{
				// The pulse is decided two frames later by CanUpgrade, which also refreshes
				// goldCost for the next click.
				this.highlightSubPrefab.Instance.TogglePulse(this.CanUpgrade());
			});
		}

		/// <summary>
		/// Recomputes and stores both costs as side effects, then requires enough wildcards and
		/// enough gold.
		/// </summary>
		private bool CanUpgrade()
		{
			int fuseRatio = GeneralConfig.GetFuseRatio(this.card.Rarity);
			int amount = this.resourceService.Reference.GetAmount<WildCard>();
			this.wildcardCost = Mathf.Max(0, this.card.TargetExperience - this.card.CurrentExperience) * fuseRatio;
			int amount2 = this.resourceService.Reference.GetAmount<Gold>();
			this.goldCost = GeneralConfig.GetLevelupCost(this.card.Rarity, this.card.Level);
			return amount >= this.wildcardCost && amount2 >= this.goldCost;
		}

		private bool CanUpgrade(out int costDiff)
		{
			costDiff = 0;
			int fuseRatio = GeneralConfig.GetFuseRatio(this.card.Rarity);
			int amount = this.resourceService.Reference.GetAmount<WildCard>();
			this.wildcardCost = Mathf.Max(0, this.card.TargetExperience - this.card.CurrentExperience) * fuseRatio;
			int amount2 = this.resourceService.Reference.GetAmount<Gold>();
			this.goldCost = GeneralConfig.GetLevelupCost(this.card.Rarity, this.card.Level);
			// Only one shortfall is reported, wildcards first. For example, 5 wildcards against a
			// cost of 8 give costDiff 3, even if gold is also short.
			if (amount < this.wildcardCost)
			{
				costDiff = this.wildcardCost - amount;
			}
			else if (amount2 < this.goldCost)
			{
				costDiff = this.goldCost - amount2;
			}
			return amount >= this.wildcardCost && amount2 >= this.goldCost;
		}
	}
}
