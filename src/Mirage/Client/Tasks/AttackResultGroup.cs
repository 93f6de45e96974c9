/*
 * Collects the results of one attack by a given tile object on a defender of a given type, then
 * hands the filled group to a callback. It waits for a matching attack result, then records the
 * next two damage results, attacker first and defender second. It then waits for two
 * strength-changed results, and the second one triggers the callback. The firstEventReceived flag
 * is shared by both pairing stages and is cleared after each pair.
 */
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using System;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class AttackResultGroup : ResultGroup<AttackResultGroup>
    {

        public TileObjectAttacked attackResult;
        public TileObjectDamaged attackerDamageResult;            //damage on attacker
        public TileObjectDamaged defenderDamageResult;            //damage on defender

        private TileObject tileObject;
        private TileObjectType defenderType;
        /// <summary>
        /// Toggles within each pair of damage or strength events; it goes back to false after the
        /// second so the next stage starts from its first event.
        /// </summary>
        private bool firstEventReceived = false;

        public AttackResultGroup(Action<AttackResultGroup, Action> callback, TileObject tileObject, TileObjectType defenderType) : base(callback)
        {
            this.tileObject = tileObject;
            this.defenderType = defenderType;

            // Only attacks by this tile object on a defender of the set type reach OnAttack;
            // RemoveListeners passes the same handler and filter to detach it.
            resultQueue.AddResultListener<TileObjectAttacked>(OnAttack, IsUnitAttack);
        }

        public override void RemoveListeners()
        {
            resultQueue.RemoveResultListener<TileObjectAttacked>(OnAttack, IsUnitAttack);
        }

        private bool IsUnitAttack(TileObjectAttacked gameResult)
        {
            return (gameResult.TileObject == tileObject && gameResult.Defender.Type == defenderType);
        }

        private void OnAttack(TileObjectAttacked gameResult)
        {
            attackResult = gameResult;
            // This listener has no filter, so the next two damage results on the queue are
            // recorded, whichever objects they concern.
            resultQueue.AddResultListener<TileObjectDamaged>(OnDamage);
        }

        private void OnDamage(TileObjectDamaged gameResult)
        {
            //attacker damage event is received first
            //so we need to listen to the next damage event as well
            if (!firstEventReceived)
            {
                firstEventReceived = true;
                attackerDamageResult = gameResult;
                return;
            }

            firstEventReceived = false;
            defenderDamageResult = gameResult;
            resultQueue.RemoveResultListener<TileObjectDamaged>(OnDamage);
            // Strength listening starts only once both damage results are stored.
            resultQueue.AddResultListener<TileObjectStrengthChanged>(OnStrengthChanged);
        }

        private void OnStrengthChanged(TileObjectStrengthChanged gameResult, Action onFinished)
        {
            //again waiting for both defender and 
            //attacker strength changed events
            if (!firstEventReceived)
            {
                firstEventReceived = true;
                // The first strength event finishes at once, without invoking the callback.
                onFinished();
                return;
            }

            firstEventReceived = false;
            // The callback receives onFinished, so it decides when the second strength event
            // completes.
            callback(this, onFinished);
            resultQueue.RemoveResultListener<TileObjectStrengthChanged>(OnStrengthChanged);
        }
    }
}
