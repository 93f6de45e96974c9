/*
 * Plays a mana-gain sequence. A pooled effect shows up to three crystals; one bolt per point of
 * GenericAmount then flies from a crystal to the player's UI position, and boltDuration later a
 * mana-gain burst spawns there. Each bolt adds pending mana to the owning side's mana display and
 * raises the displayed value when its bolt routine finishes. onFinished runs once every bolt has
 * been fired and effectToFinish has passed, without waiting for the delayed bursts.
 */
using System;
using System.Collections;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.Time;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Mirage.UI.Windows.Gameplay;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class GiftOfTheWiseEffectListener : GenericEffectListener
    {
        [SerializeField] private float effectToBoltTime      = 0.5f;
        [SerializeField] private float timeBetweenBolts      = 0.3f;
        [SerializeField] private float boltDuration          = 1f;
        [SerializeField] private float effectToFinish        = 0.5f;

        private ServiceReference<IGrid> grid;
        private ServiceReference<PlayerCardVisualsController> playerCardVisuals;

        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            PoolMember effect = SimplePool.SpawnType<VisualEffectsPoolDataItem>(VisualEffectsPoolDataItem.GiftOfTheWise, Vector3.zero, new Quaternion(0,0,0,0));
            // At most three crystals are shown, and bolts cycle through them by index: an amount
            // of 5 fires from crystals 0, 1, 2, 0, 1.
            GameObject[] crystals = effect.GetComponent<GiftOfTheWiseAbilityEffect>().SetCrystalsActive(Math.Min(gameResult.GenericAmount, 3));
            Routine.Start(effect.GetComponent<PlayAbilityEffect>().TriggerStartEffectRoutine(0.0f, 0.5f));
            
            yield return new WaitForSeconds(effectToBoltTime);

            PlayerType type  = gameResult.Player.GetPlayerType();
            Vector3 playerPosition = GetWorldPositionFromUI(type);

            for (int i = 0; i < gameResult.GenericAmount; i++)
            {
                ShowBolt(gameResult, crystals[i % crystals.Length].transform.position);
                Routine.WaitForSeconds(boltDuration, 
                                       () => { SpawnEffectAtPosition(playerPosition, VisualEffectsPoolDataItem.GenericManaGain); });

                yield return new WaitForSeconds(timeBetweenBolts);
            }

            yield return new WaitForSeconds(effectToFinish);

            onFinished();
        }

        private void ShowBolt(GenericAbilityEffectResult gameResult, Vector3 boltStartPosition)
        {
            Vector3         playerPosition       = GetWorldPositionFromUI(gameResult.Player.GetPlayerType());
            // The local player's mana display by default, switched to the remote one when the
            // result belongs to the remote player.
            ManaDisplayController targetPlayerManaDisplayController = abilityEffectsService.Reference.LocalManaDisplayController;

            if (gameResult.Player.GetPlayerType() == PlayerType.RemotePlayer)
            {
                targetPlayerManaDisplayController = abilityEffectsService.Reference.RemoteManaDisplayController;
            }
            
            // Pending mana is added at once, and IncreaseManaValue is hooked to the end of the
            // bolt routine, so the number rises when the bolt arrives.
            targetPlayerManaDisplayController.AddPendingMana();
            
            Routine fireBoltMediator = FireBolt(boltStartPosition, playerPosition, VisualEffectsPoolDataItem.GenericGainManaBolt); 
            fireBoltMediator.OnFinishedEvent +=  targetPlayerManaDisplayController.IncreaseManaValue;
        }
    }
}
