/*
 * Animates a generic discard ability result. For the remote player it only plays a card effect on
 * the source tile and finishes after a delay. For the local player it pauses hand input and flies
 * the discarded cards up out of the hand in a fan. It then sends them one by one to the bin's card
 * anchor, hides the bin extract card, resumes the hand and calls onFinished. The discarded card
 * ids arrive as a comma-separated string, and an empty value ends the result at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Pooling;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Windows.Gameplay;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class GenericDiscardListener : GenericEffectListener
    {
        /// <summary>
        /// Resolved through the service locator; both the hand and bin controllers used in the
        /// local sequence come from it.
        /// </summary>
        private ServiceReference<PlayerCardVisualsController> playerCardVisuals;
        
        
        [SerializeField] private bool redrawsCards;

        [SerializeField] private float abilityToShowTime = 0.5f;
        [SerializeField] private float showToDiscardTime = 0.5f;
        [SerializeField] private float discardToHideTime = 0.5f;
        [SerializeField] private float hideToFinishTime = 0.5f;
        
        
        public override bool ShowTrigger => true;

        
        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            // An empty GenericValue means nothing to show, so the callback fires at once without
            // any visuals.
            if (string.IsNullOrEmpty(gameResult.GenericValue))
            {
                onFinished();

                return;
            }
            
            Routine.Start(Discard(gameResult, onFinished));
        }
        
        
        private IEnumerator Discard(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            // Only the local player's hand is animated; the remote side gets the shorter tile
            // effect alone.
            if (gameResult.Player.GetPlayerType() == PlayerType.RemotePlayer)
            {
                yield return ShowRemotePlayerEffect(gameResult, onFinished);
            }
            else
            {
                yield return ShowLocalPlayerEffect(gameResult, onFinished);
            }
        }
        
        private IEnumerator ShowLocalPlayerEffect(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            // Ids are read from the Discard entry of the result and split on commas, so two
            // comma-separated ids give two cards, each resolved by Card.FromId.
            var discardedCardIds = gameResult[AbilityEffectType.Discard].GenericValue.Split(',');
            var discardedCards = new List<Card>();
            
            // Hand actions stay paused for the whole local sequence and are resumed only at its
            // end, just before onFinished.
            playerCardVisuals.Reference.HandVisualsController.PauseHandActions();
            
            for (int i = 0; i < discardedCardIds.Length; i++)
            {
                discardedCards.Add(Card.FromId(discardedCardIds[i]));
            }
            
            // The card effect lives through the show, discard and finish delays; discardToHideTime
            // is not part of this total.
            float totalDuration = abilityToShowTime + showToDiscardTime + hideToFinishTime;

            SpawnEffectAtTile(gameResult.SourceTile, VisualEffectsPoolDataItem.GenericCardEffect, 0.1f, 0.0f, totalDuration);
            yield return new WaitForSeconds(abilityToShowTime);
            
            playerCardVisuals.Reference.BinController.ShowExtractCard();
            yield return new WaitForSeconds(showToDiscardTime);

            
            // Sorting by sibling index puts the cards in their hand order, which fixes each card's
            // index i used for the offsets and delays below.
            discardedCards = discardedCards.OrderBy(card => Services.Get<ICardGraphicsLocator>().Reference.GetPersistentCardVisuals(card).transform.GetSiblingIndex()).ToList();

            for (int i = 0; i < discardedCards.Count; i++)
            {
                Card discardedCard = discardedCards[i];
                CardVisuals discardedCardVisuals = Services.Get<ICardGraphicsLocator>().Reference.GetPersistentCardVisuals(discardedCard);

                Vector3 discardCardPosition = discardedCardVisuals.transform.position;
                // Each card rises by 500 minus 20 per index, and x is set outright to -50 per
                // index. Card 0 goes up 500 at x 0, and card 2 goes up 460 at x -100.
                discardCardPosition += (500 - (20 * i)) * Vector3.up;
                discardCardPosition.x = -50 * i;
                
                // Each later card starts 0.1 s later per index and also takes 0.1 s longer; card 2
                // starts after 0.2 s and animates for discardToHideTime plus 0.2 s.
                float duration = discardToHideTime + 0.1f * i;

                discardedCardVisuals.AnimateTo(duration, null, discardCardPosition, Vector3.one * 0.7f, true, CardVisuals.Size.None, -1f, Ease.OutQuad, false)
                    .SetDelay(0.1f * i);
            }
            
            yield return new WaitForSeconds(discardToHideTime + 0.2f);
            
            // Cards go to the bin in reverse order, last card first, 0.1 s apart. Each targets the
            // bin's card anchor with an offset of -200 on x.
            for (int i = discardedCards.Count - 1; i >= 0; i--)
            {
                Card discardedCard = discardedCards[i];
                CardVisuals discardedCardVisuals = Services.Get<ICardGraphicsLocator>().Reference.GetPersistentCardVisuals(discardedCard);

                discardedCardVisuals.AnimateTo(hideToFinishTime, playerCardVisuals.Reference.BinController.CardAnchor, Vector3.right * -200, Vector3.one * 0.7f, false, CardVisuals.Size.None, -1f, Ease.OutExpo, false);
                yield return new WaitForSeconds(0.1f);
            }
            
            // The extract card is hidden only after every card has been sent, then
            // hideToFinishTime passes before the hand resumes.
            playerCardVisuals.Reference.BinController.HideExtractCard();
            yield return new WaitForSeconds(hideToFinishTime);
            playerCardVisuals.Reference.HandVisualsController.ResumeHandActions();
            
            onFinished();
        }
        
        private IEnumerator ShowRemotePlayerEffect(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            // The remote path waits abilityToShowTime plus 0.3 s and uses none of the other timing
            // fields.
            float totalDuration = abilityToShowTime;
            
            SpawnEffectAtTile(gameResult.SourceTile, VisualEffectsPoolDataItem.GenericCardEffect, 0.1f, 0.0f, totalDuration);
            yield return new WaitForSeconds(abilityToShowTime + 0.3f);
            onFinished();
        }
    }
}
