using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Configs.Units;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Graphics
{
    /// <summary>
    /// The pawns that show a unit: one a strength point, at most MAX_PAWNS, standing in a 3 by 3
    /// formation around the unit's world position. Taken pawns leave their slots empty until a
    /// resupply fills them again.
    /// </summary>
    public class Squad : MonoBehaviour
    {
        public const int MAX_PAWNS = 9;

        [SerializeField]
        private float pawnSpacing = 0.25f;

        private Pawn[] slots = new Pawn[MAX_PAWNS];
        private UnitVisuals unitVisuals;

        public List<Pawn> PawnList
        {
            get { return slots.Where(pawn => pawn != null).ToList(); }
        }

        public int TotalPawns
        {
            get { return slots.Count(pawn => pawn != null); }
        }

        /// <summary>
        /// The pawns the unit's strength asks for.
        /// </summary>
        private int WantedPawns
        {
            get { return Mathf.Clamp(unitVisuals.Item.Strength, 0, MAX_PAWNS); }
        }

        private void Awake()
        {
            unitVisuals = GetComponent<UnitVisuals>();
        }

        /// <summary>
        /// Takes up to amount pawns out of the squad, those farthest along the direction first,
        /// and hands them to the caller; a zero direction takes them in slot order.
        /// </summary>
        public Pawn[] TakePawns(int amount, Vector3 direction)
        {
            var taken = Enumerable.Range(0, MAX_PAWNS).Where(i => slots[i] != null)
                .OrderByDescending(i => Vector3.Dot(GetSlotOffset(i), direction)).Take(amount).ToArray();
            var pawns = taken.Select(i => slots[i]).ToArray();
            for (int i = 0; i < taken.Length; i++)
            {
                slots[taken[i]] = null;
            }
            return pawns;
        }

        /// <summary>
        /// Fills every empty slot, those farthest along the direction first, one pawn each delay.
        /// </summary>
        public IEnumerator FullResupply(Vector3 direction, float delay)
        {
            yield return AddPawns(MAX_PAWNS, direction, delay);
        }

        public bool IsResupplyNeeded()
        {
            return TotalPawns < WantedPawns;
        }

        /// <summary>
        /// Fills the squad up to what the unit's strength asks for.
        /// </summary>
        public IEnumerator RequestResupply()
        {
            yield return AddPawns(WantedPawns, Vector3.zero, 0f);
        }

        public void DoHeal(int amount, Action onFinished)
        {
            Routine.Start(AddPawns(Mathf.Min(TotalPawns + amount, MAX_PAWNS), Vector3.zero, 0f)).OnEndedEvent += onFinished;
        }

        /// <summary>
        /// Brings the pawns to their slots around the unit's world position: over the duration when
        /// one is given, else running at their own speed.
        /// </summary>
        public IEnumerator MoveSquad(float duration = 0f)
        {
            var moves = new List<Routine>();
            for (int i = 0; i < MAX_PAWNS; i++)
            {
                if (slots[i] == null) continue;
                var target = unitVisuals.WorldPosition + GetSlotOffset(i);
                moves.Add(duration > 0f
                    ? Routine.Start(slots[i].transform.DOMove(target, duration).WaitForCompletion())
                    : Routine.Start(slots[i].MovePawn(target, true)));
            }
            yield return new WaitUntil(() => moves.All(move => move.Ended));
        }

        public void SetPlayer(PlayerType playerType)
        {
            foreach (var pawn in PawnList)
            {
                pawn.SetPlayerColor(playerType);
                pawn.SetRotation(unitVisuals.Rotation);
            }
        }

        /// <summary>
        /// Sends the pawns left back to their pool.
        /// </summary>
        public void Clear()
        {
            foreach (var pawn in TakePawns(MAX_PAWNS, Vector3.zero))
            {
                pawn.Despawn();
            }
        }

        /// <summary>
        /// Spawns pawns into empty slots until the squad has count pawns, and waits for their spawn
        /// animations.
        /// </summary>
        private IEnumerator AddPawns(int count, Vector3 direction, float delay)
        {
            var unit = unitVisuals.Item;
            var pawnType = unit.UnitTypes.Count > 0 ? unit.UnitTypes[0] : UnitType.None;
            var emptySlots = Enumerable.Range(0, MAX_PAWNS).Where(i => slots[i] == null)
                .OrderByDescending(i => Vector3.Dot(GetSlotOffset(i), direction)).Take(count - TotalPawns).ToArray();
            var spawning = 0;
            for (int i = 0; i < emptySlots.Length; i++)
            {
                var position = unitVisuals.WorldPosition + GetSlotOffset(emptySlots[i]);
                var pawn = SimplePool.SpawnType(pawnType, position, unitVisuals.Rotation).GetComponent<Pawn>();
                pawn.SetPlayerColor(unit.Controller.GetPlayerType());
                slots[emptySlots[i]] = pawn;
                spawning++;
                pawn.SpawnPawn(position, () => spawning--);
                if (delay > 0f)
                {
                    yield return new WaitForSeconds(delay);
                }
            }
            while (spawning > 0)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Slot 4 is the centre; slots 0 to 2 are the row behind it, as the unit faces.
        /// </summary>
        private Vector3 GetSlotOffset(int slot)
        {
            return unitVisuals.Rotation * new Vector3((slot % 3 - 1) * pawnSpacing, 0f, (slot / 3 - 1) * pawnSpacing);
        }
    }
}
