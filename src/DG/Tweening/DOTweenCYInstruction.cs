/*
 * Coroutine yield instructions, each holding one Tween and keeping a coroutine suspended while
 * keepWaiting stays true. Unity polls keepWaiting each frame. Every one of them also stops waiting
 * once the tween is no longer active, so a killed tween never leaves a coroutine stuck.
 */
namespace DG.Tweening
{
    using UnityEngine;

    public static class DOTweenCYInstruction
    {
        public class WaitForCompletion : CustomYieldInstruction
        {
            private readonly Tween t;

            public override bool keepWaiting
            {
                get { return t.active && !t.IsComplete(); }
            }

            public WaitForCompletion(Tween tween)
            {
                t = tween;
            }
        }

        public class WaitForRewind : CustomYieldInstruction
        {
            private readonly Tween t;

            public override bool keepWaiting
            {
                // Waits until the tween has played at least once and its scaled position has
                // dropped to zero. A rewind to position 0 gives 0 * (loops + 1) = 0, which ends
                // the wait.
                get { return t.active && (!t.playedOnce || t.position * (t.CompletedLoops() + 1) > 0); }
            }

            public WaitForRewind(Tween tween)
            {
                t = tween;
            }
        }

        public class WaitForKill : CustomYieldInstruction
        {
            private readonly Tween t;

            public override bool keepWaiting
            {
                get { return t.active; }
            }

            public WaitForKill(Tween tween)
            {
                t = tween;
            }
        }

        public class WaitForElapsedLoops : CustomYieldInstruction
        {
            private readonly Tween t;
            private readonly int elapsedLoops;

            public override bool keepWaiting
            {
                // Waits until CompletedLoops reaches the target. For example, with elapsedLoops 2
                // the wait ends once two loops have finished; a target of 0 or less ends it at
                // once.
                get { return t.active && t.CompletedLoops() < elapsedLoops; }
            }

            public WaitForElapsedLoops(Tween tween, int elapsedLoops)
            {
                t = tween;
                this.elapsedLoops = elapsedLoops;
            }
        }

        public class WaitForPosition : CustomYieldInstruction
        {
            private readonly Tween t;
            private readonly float position;

            public override bool keepWaiting
            {
                // Position is multiplied by CompletedLoops() + 1 before it is compared with the
                // target. With position 0.5 and 2 completed loops, 0.5 * 3 = 1.5 is compared
                // against position.
                get { return t.active && t.position * (t.CompletedLoops() + 1) < position; }
            }

            public WaitForPosition(Tween tween, float position)
            {
                t = tween;
                this.position = position;
            }
        }

        public class WaitForStart : CustomYieldInstruction
        {
            private readonly Tween t;

            public override bool keepWaiting
            {
                // Ends as soon as the tween reports playedOnce.
                get { return t.active && !t.playedOnce; }
            }

            public WaitForStart(Tween tween)
            {
                t = tween;
            }
        }
    }
}
