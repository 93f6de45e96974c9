/*
 * Animates a generic draw-card ability result. The remote player only sees a card effect on the
 * source tile before onFinished. For the local player, the card effect plays, the bin extract card
 * is shown, onFinished is called, and the extract card is hidden after a further delay. An empty
 * GenericValue ends the result immediately without visuals.
 */
using System;
using System.Collections;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Pooling;
using Pelsara.Mirage.UI.Windows.Gameplay;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class GenericDrawCardListener : GenericEffectListener
    {
        private ServiceReference<PlayerCardVisualsController> playerCardVisuals;
        

        [SerializeField] private float abilityToShowTime = 0.5f;
        [SerializeField] private float showToDrawTime = 0.5f;
        [SerializeField] private float drawToHideTime = 0.5f;
        

        public override bool ShowTrigger => true;

        
        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            // With an empty GenericValue no visuals play and the callback fires synchronously.
            if (string.IsNullOrEmpty(gameResult.GenericValue))
            {
                onFinished();

                return;
            }

            Routine.Start(DrawCard(gameResult, onFinished));
        }

        private IEnumerator DrawCard(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            // Only the local player sees the bin extract card; the remote side gets the tile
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
            // Sum of the three delays, used as the lifetime of the card effect at the source tile.
            float totalDuration = abilityToShowTime + showToDrawTime + drawToHideTime;
            
            SpawnEffectAtTile(gameResult.SourceTile, VisualEffectsPoolDataItem.GenericCardEffect, 0.1f, 0.0f, totalDuration);
            yield return new WaitForSeconds(abilityToShowTime);
            
            playerCardVisuals.Reference.BinController.ShowExtractCard();
            yield return new WaitForSeconds(showToDrawTime);
            
            // onFinished runs before the extract card is hidden, so the next result can begin
            // while this routine still waits drawToHideTime and then hides it.
            onFinished();
            yield return new WaitForSeconds(drawToHideTime);
            
            playerCardVisuals.Reference.BinController.HideExtractCard();
        }
        
        private IEnumerator ShowRemotePlayerEffect(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            float totalDuration = abilityToShowTime;
            
            SpawnEffectAtTile(gameResult.SourceTile, VisualEffectsPoolDataItem.GenericCardEffect, 0.1f, 0.0f, totalDuration);
            // Waits 0.3 s beyond the effect's own lifetime before handing control back.
            yield return new WaitForSeconds(abilityToShowTime + 0.3f);
            onFinished();
        }
    }
}
