/*
 * Displays one card in the collection grid at small size and forwards left and right clicks with
 * the current item. Each display checks whether the player owns the card. Using the wildcard
 * amount and general config costs, it then asks whether an owned card can be upgraded or an
 * unowned one crafted. If so, an outline is shown in one colour when wildcards are needed and
 * another otherwise, and unowned cards are shrunk. Animating fades the visuals, with a token so
 * only the latest fade-out hides them.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.ResourceAssets.Types;
using Pelsara.Framework.Routines;
using Pelsara.Framework.SubPrefab;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Resources;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.UI.Visualizers
{
    public class CollectionCardVisualizer : AnimatedCollectionCardVisualizer, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private float popScaleDuration = 0.07f;
        [SerializeField]
        private float targetScale = 1.08f;
        [SerializeField]
        private float smallScale = 0.9f;
        /// <summary>
        /// Reference scale restored by MouseOverPop; nothing here changes it.
        /// </summary>
        Vector3 initialScale = Vector3.one;

		protected ServiceReference<VisualsManager> visualsManager = new ServiceReference<VisualsManager>();
		private ServiceReference<ICardConfigManager> configManager = new ServiceReference<ICardConfigManager>();
		private ServiceReference<ICardCollectionManager> collectionManager = new ServiceReference<ICardCollectionManager>();
		protected ServiceReference<IResourceService> resourceService = new ServiceReference<IResourceService>();

		[SerializeField]
		private Color upgradeGlow;

		[SerializeField]
		private Color fusionSoneGlow;

		[SerializeField]
		protected CardVisualsSubPrefab cardVisualsSubPrefab;
		
		protected CardVisuals cardVisuals { get { return cardVisualsSubPrefab.Instance; } }
        /// <summary>
        /// Created only when pop is switched off; pointer exit kills it.
        /// </summary>
        Sequence popSequence;
        bool mouseOverPopEnabled = false;
        public bool MouseOverPop { set
            {
                mouseOverPopEnabled = value;
                // Resets the root's scale, while the tween below acts on the visuals child.
                transform.localScale = initialScale;
                if(!mouseOverPopEnabled)
                {
                    popSequence = DOTween.Sequence();
                    popSequence.Append(cardVisuals.transform.DOScale(initialScale, popScaleDuration).SetEase(Ease.Flash));
                }
            } }

        protected override void OnCreate()
		{
			cardVisuals.OnPointerClickEvent += OnCardClick;
			cardVisuals.OnRightClickEvent += OnCardRightClick;
		}

		protected override void OnInitialize(CollectionCard collectionCard)
		{
			cardVisuals.SetInteractable(true);
		}

		protected void OnCardClick(CardVisuals visuals, PointerEventData pointerEventData)
		{
			DispatchOnCardClickedEvent(visuals, Item, pointerEventData);
		}

		protected void OnCardRightClick(CardVisuals visuals, PointerEventData pointerEventData)
		{
			DispatchOnRightClickedEvent(visuals, Item, pointerEventData);
		}

		protected override void OnReset()
		{
			cardVisuals.SetInteractable(false);
		}

        

        public void OnPointerEnter(PointerEventData eventData)
        {
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if(popSequence != null)
            {
                popSequence.Kill();
            }
        }

		protected override void OnDisplay()
		{
            base.OnDisplay();
			cardVisuals.SetGraphicsSize(CardVisuals.Size.Small);
			UpdateCurrentStatus();
		}

		/// <summary>
		/// Bumped by both animate calls; a delayed hide fires only if no call came since. Example:
		/// out captures 3, in raises it to 4 within 0.3 s, the callback sees 3 ≠ 4 and leaves the
		/// visuals active.
		/// </summary>
		private int animateOutToken;

		protected override void OnAnimateIn()
		{
			animateOutToken++;
			cardVisuals.gameObject.SetActive(true);
			cardVisuals.SetAlpha(1f, 0.3f);
		}

		protected override void OnAnimateOut()
		{
			cardVisuals.SetAlpha(0f, 0.3f);
			int token = ++animateOutToken;
			Routine.WaitForSeconds(0.3f, () =>
			{
				if (token == animateOutToken)
				{
					cardVisuals.gameObject.SetActive(false);
				}
			});
		}

		private void UpdateCurrentStatus()
		{
			bool contains = collectionManager.Reference.Contains(Item.CardTemplate.Id);

			bool needsStones = false;
			// Owned cards go through IsUpgradable, unowned through IsCraftable; whichever runs
			// sets needsStones.
			bool canUpOrCraft = (contains && IsUpgradable(out needsStones)) || (!contains && IsCraftable(out needsStones));

			(cardVisuals).transform.localPosition = Vector3.zero;
			(cardVisuals).transform.localScale = contains ? Vector3.one : Vector3.one * smallScale;

			cardVisuals.Outline.EnableOutline(canUpOrCraft);
			// The colour is set even when the outline is disabled.
			cardVisuals.Outline.SetColor(needsStones ? fusionSoneGlow : upgradeGlow);

			cardVisuals.SetAvailableGraphics(contains);
            // Setting this restores the root scale to initialScale.
            MouseOverPop = true;
		}

		private bool IsUpgradable(out bool needsStones)
		{
			needsStones = false;

			// Level 5 is treated as the cap, so no upgrade outline.
			if (Item.Level == 5)
			{
				return false;
			}

			int wildcardAmount = resourceService.Reference.GetAmount<WildCard>();

			int fuseRatio = Configs.General.GeneralConfig.GetFuseRatio(Item.Rarity);
			// Target 10, current 7 and ratio 2 give 6 stones; at or past the target this is 0,
			// needsStones is false and the check passes.
			int neededStones = Mathf.Max(0, Item.TargetExperience - Item.CurrentExperience) * fuseRatio;

			needsStones = neededStones != 0;

			return wildcardAmount >= neededStones;
		}

		/// <summary>
		/// Crafting always counts as needing stones, so unowned cards get the fusion-stone colour.
		/// </summary>
		private bool IsCraftable(out bool needsStones)
		{
			needsStones = true;
			int wildcardAmount = resourceService.Reference.GetAmount<WildCard>();

			int neededStones = Configs.General.GeneralConfig.GetUnlockCost(Item.Rarity);
			return wildcardAmount >= neededStones;
		}
	}
}
