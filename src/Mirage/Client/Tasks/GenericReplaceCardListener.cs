/*
 * Plays the visual for an ability result whose generic value names a card, tweening that card to
 * the bin's anchor. OnResultActivated finishes at once when the value is null or empty; otherwise
 * it starts a routine that branches on whether the result's player is the remote player. The local
 * branch spawns an effect on the source tile, shows the bin's extract card, tweens the card's
 * persistent small visuals to the bin anchor, and calls onFinished before it waits again and hides
 * the extract card. The remote branch only plays the tile effect and waits before finishing.
 */
using System.Collections;
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using Pelsara.Mirage.UI.Windows.Gameplay;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class GenericReplaceCardListener : GenericEffectListener
    {
        private ServiceReference<PlayerCardVisualsController> playerCardVisuals;
        
        /// <summary>
        /// These four serialized delays pace the local sequence; the remote sequence uses only
        /// abilityToShowTime.
        /// </summary>
        [SerializeField] private float abilityToShowTime = 0.5f;
        [SerializeField] private float showToDiscardTime = 0.5f;
        [SerializeField] private float discardToDrawTime = 0.5f;
        [SerializeField] private float drawToHideTime = 0.5f;

        public override bool ShowTrigger => true;
        
        public override void OnResultActivated(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            if(string.IsNullOrEmpty(gameResult.GenericValue))
            {
                onFinished.Invoke();
                return;
            }
            
            Routine.Start(Discard(gameResult, onFinished));
        }

        private IEnumerator Discard(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            if(gameResult.Player.GetPlayerType() == Configs.Players.PlayerType.RemotePlayer)
            {
                yield return ShowRemotePlayerEffect(gameResult, onFinished);
            }
            else
            {
                yield return ShowLocalPlayerEffect(gameResult, onFinished);
            }
        }

        private IEnumerator ShowLocalPlayerEffect(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            // Only the first comma-separated entry is used, so a value of "a,b" gives the card id
            // "a", and a value without commas is used whole.
            var cardId = gameResult.GenericValue.Split(',')[0];
            var card = ClientModel<Cards.Card>.FromId(cardId);
            var visuals = SharedReferences.CardVisualsManager.GetPersistentCardVisuals(card, UI.Visualizers.CardVisuals.Size.Small);

            // With the defaults this is 0.5 + 0.5 + 0.5 = 1.5 seconds and is passed as the last
            // argument to SpawnEffectAtTile; discardToDrawTime is not part of the sum.
            var totalTime = abilityToShowTime + showToDiscardTime + drawToHideTime;
            
            SpawnEffectAtTile(gameResult.SourceTile, VisualEffectsPoolDataItem.GenericCardEffect, 0.1f, 0f, totalTime);
            
            yield return new WaitForSeconds(abilityToShowTime);

            playerCardVisuals.Reference.BinController.ShowExtractCard();
            
            yield return new WaitForSeconds(showToDiscardTime);

            // discardToDrawTime serves as the tween duration here, and WaitForCompletion holds the
            // routine until the card reaches the anchor.
            yield return visuals.AnimateTo(discardToDrawTime,
                playerCardVisuals.Reference.BinController.CardAnchor,
                scale:Vector3.one * .7f,
                ease:DG.Tweening.Ease.OutExpo).WaitForCompletion();
            
            // onFinished runs before the hide step, so the caller moves on while the extract card
            // stays visible for drawToHideTime.
            onFinished();
            
            yield return new WaitForSeconds(drawToHideTime);
            
            playerCardVisuals.Reference.BinController.HideExtractCard();
        }
        
        private IEnumerator ShowRemotePlayerEffect(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            var totalTime = abilityToShowTime;
            SpawnEffectAtTile(gameResult.SourceTile, VisualEffectsPoolDataItem.GenericCardEffect, 0.1f, 0f, totalTime);

            // Waits 0.3 seconds beyond abilityToShowTime, 0.8 seconds with the default, before
            // reporting completion.
            yield return new WaitForSeconds(abilityToShowTime + 0.3f);
            
            onFinished();
        }
    }
}
