/*
 * Plays game results one at a time: each result goes to the listeners registered for its exact
 * runtime type, and the next result starts only when the resulting tasks finish. Play enqueues
 * results, opening a fresh run with a ResultQueueStarted marker, and the finish callback chains to
 * the next result until the queue drains, when a ResultQueueFinished marker is played. Listeners
 * are kept in per-type function lists for dispatch and in a flat list used to find them again on
 * removal.
 */
using System;
using System.Linq;

using UnityEngine;

using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using System.Collections.Generic;
using Pelsara.Mirage.Configs.General;


namespace Pelsara.Mirage.Client {
    public class GameResultQueue {
        public IEnumerable<GameResult> RemainingGameResults {
            get {
                return gameResults.AsEnumerable<GameResult>();
            }
        }

        public bool IsPlaying {
            get {
                return playing;
            }
        }


        private Queue<GameResult> gameResults = new Queue<GameResult>();


        private bool playing = false;

        private Dictionary<Type, ResultFunctionList> functionsPerResultType = new Dictionary<Type, ResultFunctionList>();

        private DateTime resultStartingTime;

        private Routine resultTimeoutRoutine;


        private List<ResultListener> resultListenerList = new List<ResultListener>();


        /// <summary>
        /// Starts at the smallest TimeSpan so the first measured duration always replaces it.
        /// </summary>
        private TimeSpan longestResultTime = TimeSpan.MinValue;


        public void Play(List<GameResult> newGameResults, bool purgeCurrentResults = false) {
            // An empty batch does nothing, so it neither starts a run nor purges queued results.
            if(newGameResults.IsEmpty()) {
                return;
            }

            // The start marker is inserted into the caller's own list, ahead of the batch, only
            // when no run is in progress.
            if(!IsPlaying) {
                newGameResults.Insert(0, new ResultQueueStarted());
            }

            if(purgeCurrentResults) {
                gameResults.Clear();
            }

            for(int index = 0; index < newGameResults.Count; index++) {
                gameResults.Enqueue(newGameResults[index]);
            }

            // Only an idle queue starts playing; while playing, new results are reached by the
            // finish callback once earlier ones are done.
            if(!IsPlaying) {
                playing = true;

                PlayNextInQueue();
            }
        }

        private void PlayNextInQueue() {
            // Dequeues one result and turns it into tasks, several for a composite. They run as
            // one composite task whose finish calls back into this queue.
            CompositeResultTask compositeResultTask = new CompositeResultTask();
            GameResult gameResult = gameResults.Dequeue();

            compositeResultTask.OnResultTaskFinised += OnCurrentResultTaskFinished;
            compositeResultTask.AddResultTasks(PlayGameResult(gameResult));

            compositeResultTask.Start();

            // The timeout routine is set up only when the task is still running after Start
            // returns; on expiry it only logs and does not cancel the result.
            if(!compositeResultTask.IsFinished) {
                resultStartingTime = DateTime.Now;
                // Waits the number of seconds read from the result-timeout config, passing 5 as
                // the default.
                resultTimeoutRoutine = Routine.WaitForSeconds(GeneralConfig.GetIntFromConfig("result-timeout", 5), true, () => {
                    Debug.LogErrorFormat("<color=#B00000>RESULT IS TAKING EXCEPTIONALLY LONG:</color> <color=#FFFFFF>{0}</color>\n", gameResult.GetType().Name);
                });
                resultTimeoutRoutine.Start();
            }
        }

        private void OnCurrentResultTaskFinished(ResultTask resultTask) {
            if(resultTimeoutRoutine != null) {
                resultTimeoutRoutine.Stop();
                resultTimeoutRoutine = null;

                TimeSpan resultTime = DateTime.Now - resultStartingTime;

                if(resultTime > longestResultTime) {
                    longestResultTime = resultTime;
                }
            }

            resultTask.OnResultTaskFinised -= OnCurrentResultTaskFinished;

            // Chains straight into the next result, so a run proceeds through these callbacks
            // until the queue is empty.
            if(gameResults.Count > 0) {
                PlayNextInQueue();
            } else {
                // Playing is cleared before the finish marker is played. A Play call made by a
                // ResultQueueFinished listener therefore starts a new run with its own start
                // marker.
                playing = false;

                CompositeResultTask compositeResultTask = new CompositeResultTask();
                compositeResultTask.AddResultTasks(PlayGameResult(new ResultQueueFinished()));

                ResultFinished compositeResultTaskFinished = null;
                // One-shot handler that detaches itself once the marker's tasks complete; it is
                // declared first so the lambda can refer to itself.
                compositeResultTaskFinished = _ => {
					compositeResultTask.OnResultTaskFinised -= compositeResultTaskFinished;
				};

				compositeResultTask.OnResultTaskFinised += compositeResultTaskFinished;
				compositeResultTask.Start();
			}
        }

        private List<ResultTask> PlayGameResult(GameResult gameResult) {
            List<ResultTask> resultTask = new List<ResultTask>();

            // Composites are expanded recursively, so a composite of A and another composite of B
            // and C yields the tasks of A, B and C in that order.
            if(gameResult is CompositeGameResult) {
                CompositeGameResult compositeGameResult = gameResult as CompositeGameResult;

                for(int index = 0; index < compositeGameResult.Count; index++) {
                    resultTask.AddRange(PlayGameResult(compositeGameResult[index]));
                }

                return resultTask;
            }

            // Lookup uses the exact runtime type, so listeners registered for a base type are not
            // called for derived results. A type with no listeners yields an empty task list.
            Type type = gameResult.GetType();
			int numExecuted, numQueued;
			if(functionsPerResultType.TryGetValue(type, out ResultFunctionList resultFunctions)) {
                resultTask = resultFunctions.RetrieveTasks(gameResult, out numExecuted, out numQueued);
            }

            return resultTask;
        }


        public void AddResultListener<T>(InstantResultHandler<T> resultHandler) where T : GameResult {
            AddResultListener(new InstantResultFunction<T>(resultHandler, null));
        }

        public void AddResultListener<T>(InstantResultHandler<T> resultHandler, ResultValidator<T> resultValidator) where T : GameResult {
            AddResultListener(new InstantResultFunction<T>(resultHandler, resultValidator));
        }

        public void AddResultListener<T>(AsyncResultHandler<T> resultHandler) where T : GameResult {
            AddResultListener(new AsyncResultFunction<T>(resultHandler, null));
        }

        public void AddResultListener<T>(AsyncResultHandler<T> resultHandler, ResultValidator<T> resultValidator) where T : GameResult {
            AddResultListener(new AsyncResultFunction<T>(resultHandler, resultValidator));
        }

        /// <summary>
        /// Creates the typed function list on the first registration for T. It also records the
        /// handler and validator pair, so the public remove methods can find this function again.
        /// </summary>
        private void AddResultListener<T>(ResultFunction<T> resultFunction) where T : GameResult {
            Type resultType = typeof(T);

            if(!functionsPerResultType.TryGetValue(resultType, out ResultFunctionList resultFunctions)) {
                functionsPerResultType[resultType] = resultFunctions = new ResultFunctionList<T>();
            }

            resultFunctions.Add(resultFunction);

            resultListenerList.Add(new ResultListener(resultType, resultFunction.ResultHandler, resultFunction.ResultValidator, resultFunction));
        }

        /// <summary>
        /// The validator must equal the one given on registration, null included. Only the first
        /// match is removed, and a miss just logs an error, using the handler's target as context
        /// when it is a GameObject.
        /// </summary>
        public void RemoveResultListener<T>(AsyncResultHandler<T> resultHandler, ResultValidator<T> resultValidator = null) where T : GameResult {
            ResultListener resultListener = null;

            resultListener = resultListenerList.Find((ResultListener l) => {
                return l.ResultHandler as AsyncResultHandler<T> == resultHandler && l.ResultValidator as ResultValidator<T> == resultValidator;
            });

            if(resultListener == null) {
                Debug.LogErrorFormat(resultHandler.Target as GameObject, "Can't find listener! Type: {0}  Target: {1}", resultHandler, resultHandler.Target);

                return;
            }

            resultListenerList.Remove(resultListener);

            RemoveResultListener(resultListener.ResultFunction as ResultFunction<T>);
        }

        public void RemoveResultListener<T>(InstantResultHandler<T> resultHandler, ResultValidator<T> resultValidator = null) where T : GameResult {
            ResultListener resultListener = null;

            resultListener = resultListenerList.Find((ResultListener l) => {
                return l.ResultHandler as InstantResultHandler<T> == resultHandler && l.ResultValidator as ResultValidator<T> == resultValidator;
            });

            if(resultListener == null) {
                Debug.LogError("Can't find listener!");

                return;
            }

            resultListenerList.Remove(resultListener);

            RemoveResultListener(resultListener.ResultFunction as ResultFunction<T>);
        }

        private void RemoveResultListener<T>(ResultFunction<T> resultFunction) where T : GameResult {
            Type resultType = typeof(T);

            if(!functionsPerResultType.TryGetValue(resultType, out ResultFunctionList resultFunctions)) {
                return;
            }

            resultFunctions.Remove(resultFunction);
        }


        public void Clear() {
            resultListenerList.Clear();
            gameResults.Clear();
            functionsPerResultType.Clear();

            playing = false;
        }


        /// <summary>
        /// Clears only the dispatch lists; the flat listener list and pending results remain, so
        /// later results find no listeners and produce no tasks.
        /// </summary>
        internal void Terminate() {
            functionsPerResultType.Clear();
        }
    }
}
