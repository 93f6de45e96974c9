using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Pelsara.Framework.Routines
{
    /// <summary>
    /// Yielded from a coroutine, waits until none of the routines is running; empty slots are
    /// skipped.
    /// </summary>
    public class WaitForRoutines : CustomYieldInstruction
    {
        private readonly IEnumerable<Routine> routines;

        public WaitForRoutines(IEnumerable<Routine> routines)
        {
            this.routines = routines;
        }

        public override bool keepWaiting
        {
            get { return routines.Any(routine => routine != null && routine.Running); }
        }
    }
}
