using UnityEngine;

namespace Pelsara.Mirage.Client.Results
{
    public delegate void ResultFinished(ResultTask finishedTask);

    /// <summary>
    /// A base data item handled by the EffectTaskManager
    /// </summary>
    public abstract class ResultTask
    {
		/// <summary>
		/// Whether this result has been marked as finished.
		/// </summary>
        public bool IsFinished                  { get { return finished; }}

        private bool finished;

        /// <summary>
        /// Triggers a progressive execution of the result task.
        /// </summary>
        public abstract void Start();

        /// <summary>
        /// Mark this result task as finished.
        /// </summary>
        protected virtual void Finish()
        {
            // The flag is set before subscribers run, so IsFinished is already true inside their
            // callbacks.
            finished = true;

            if(OnResultTaskFinised != null)
                OnResultTaskFinised(this);
        }

        /// <summary>
        /// Callback for notifying this task is marked as finished.
        /// </summary>
        public event ResultFinished OnResultTaskFinised;
    }

    /// <summary>
    /// Represents a GameResult task to the EffectTaskManager.
    /// </summary>
    /// <typeparam name="TResult">Derived type of ResultTask.</typeparam>
    public sealed class ResultTask<TResult> : ResultTask where TResult : GameResult
    {
        public ResultTask(TResult gameResult, ResultFunction<TResult> resultTaskFunction)
        {
            this.gameResult = gameResult;
            this.resultTaskFunction = resultTaskFunction;
        }

        public override void Start()
        {
            // The lambda is the only path to Finish, so the task finishes exactly when the
            // function calls it.
            resultTaskFunction.Invoke(gameResult, () => Finish());
        }

        public override string ToString()
        {
            return string.Format("[{0}]", typeof(TResult).Name);
        }

        private TResult gameResult;
        private ResultFunction<TResult> resultTaskFunction;
    }
}
