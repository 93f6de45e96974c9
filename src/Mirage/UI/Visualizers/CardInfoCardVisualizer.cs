/*
 * Shows a single card in a large info view. It builds the card visuals from a sub-prefab and
 * forwards left and right clicks with the current item. On display it switches to big graphics and
 * marks the card available only when the collection holds it at a sufficient level. AnimateIn
 * fades in and recentres at once, while AnimateOut slides the visuals sideways. SetVisualsParent
 * and ResetVisualsParent move the visuals to another transform and back again.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.ResourceAssets.Types;
using Pelsara.Framework.Routines;
using Pelsara.Framework.SubPrefab;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.UI.Widgets;
using Pelsara.Mirage.UI.Widgets.Popups;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Visualizers
{
	public class CardInfoCardVisualizer : AnimatedCollectionCardVisualizer
	{
		/// <summary>
		/// World-space x distance for AnimateOut; it is applied negatively when sliding left.
		/// </summary>
		[SerializeField]
		private float animationDistance = 2f;

		protected ServiceReference<VisualsManager> visualsManager = new ServiceReference<VisualsManager>();
		private ServiceReference<ICardConfigManager> configManager = new ServiceReference<ICardConfigManager>();
		private ServiceReference<ICardCollectionManager> collectionManager = new ServiceReference<ICardCollectionManager>();
		protected ServiceReference<IResourceService> resourceService = new ServiceReference<IResourceService>();

		[SerializeField]
		protected CardVisualsSubPrefab cardVisualsSubPrefab;
		
        protected override bool showNewBanners { get { return false; } }

        protected CardVisuals cardVisuals { get { return cardVisualsSubPrefab.Instance; } }
        /// <summary>
        /// Holds the visuals' first parent between SetVisualsParent and ResetVisualsParent; null
        /// otherwise.
        /// </summary>
        private Transform originalParent;
		protected override void OnCreate()
		{
			cardVisuals.Create();
			cardVisuals.OnPointerClickEvent += OnCardClick;
			cardVisuals.OnRightClickEvent += OnCardRightClick;
		}

		protected void OnCardClick(CardVisuals visuals, PointerEventData pointerEventData)
		{
			DispatchOnCardClickedEvent(visuals, Item, pointerEventData);
		}

		protected void OnCardRightClick(CardVisuals visuals, PointerEventData pointerEventData)
		{
			DispatchOnRightClickedEvent(visuals, Item, pointerEventData);
		}

		protected override void OnDisplay()
		{
			base.OnDisplay();
			cardVisuals.SetGraphicsSize(CardVisuals.Size.Big);
			UpdateCurrentStatus();
		}

		public override Routine AnimateIn(bool left)
		{
			OnAnimateIn();

			FadeIn();
			(cardVisuals).transform.localPosition = Vector3.zero;
			// Zero-length wait, so callers do not wait for the fade to finish.
			return Routine.WaitForSeconds(0f);
		}

		public override Routine AnimateOut(bool left)
		{
			OnAnimateOut();

			// For example, with the default distance of 2 and left set, visuals at x = 1 slide to
			// x = -1.
			var xOffset = left ? -animationDistance : animationDistance;
			var targetCardPos = (cardVisuals).transform.position;
			targetCardPos.x = targetCardPos.x + xOffset;
			(cardVisuals).transform.DOMove(targetCardPos, 0.2f).SetEase(Ease.OutSine);
			// Slightly shorter than the 0.2 s move, so the routine ends just before the slide
			// does.
			return Routine.WaitForSeconds((0.19f));
		}

		public void SetVisualsParent(Transform parent)
		{
			// Only the first call records the parent, so repeated moves still return to the
			// original one.
			if (originalParent == null)
			{
				originalParent = cardVisuals.transform.parent;
			}
			cardVisuals.transform.parent = parent;
			cardVisuals.transform.localPosition = Vector3.zero;
		}

		/// <summary>
		/// Expects an earlier SetVisualsParent; local position is not restored here.
		/// </summary>
		public void ResetVisualsParent()
		{
			cardVisuals.transform.parent = originalParent;
			originalParent = null;
		}

		private void UpdateCurrentStatus()
		{
			if(Item == null)
			{
				return;
			}

			var contains = collectionManager.Reference.Contains(Item.Id);
			// True when the owned level is at least this card's level: info level 3 with owned
			// level 4 passes, owned level 2 does not.
			var canUpgrade = Item.Level <= collectionManager.Reference.GetLevel(Item.Id);

			cardVisuals.SetAvailableGraphics(contains && canUpgrade);
		}
	}
}
