using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelsara.Mirage.Client.Results
{
    /// <summary>
    /// A ResultTask that wraps multiple sub tasks, executing them in parallel. The CompleteResultTask is finished once all
    /// its sub tasks are marked as finished.
    /// </summary>
    public sealed class CompositeResultTask : ResultTask
    {
        /// <summary>
        /// Tasks should be added before Start, because the finish count is compared against this
        /// list's size.
        /// </summary>
        private List<ResultTask> resultTasks = new List<ResultTask>();
        private int completedTasks;

        /// <summary>
        /// Exposes method for starting child task execution.
        /// </summary>
        public void AddResultTasks(List<ResultTask> newResultTasks)
        {            
            resultTasks.AddRange(newResultTasks);
        }

        private void OnSubResultTaskFinised(ResultTask finishedTask)
        {
            // Unsubscribing keeps a second Finish from the same subtask from being counted twice.
            finishedTask.OnResultTaskFinised -= OnSubResultTaskFinised;
            // For example, with 3 subtasks the composite finishes on the third callback. An
            // instant subtask finishes during its own Start, before later subtasks have been
            // started.
            if(++completedTasks >= resultTasks.Count)
            {                
                Finish();
            }
        }

        public override void Start()
        {
            // An empty composite finishes at once, so anything waiting on it is not blocked.
            if (resultTasks.IsEmpty())
            { //nothing to do
                Finish();
            }            
            else
            {
                // The count is reset so that calling Start again counts from zero.
                completedTasks = 0;
                for (int i = 0; i < resultTasks.Count; i++)
                {
                    // The subscription must come before Start, because an instant task finishes
                    // inside Start.
                    resultTasks[i].OnResultTaskFinised += OnSubResultTaskFinised;
                    resultTasks[i].Start();
                }
            }
        }
    }
}
