/*
 * Groups game results into one ordered result, which the queue expands child by child in index
 * order.
 */
using System.Collections.Generic;

namespace Pelsara.Mirage.Client {
    [GameResultTypeForSerializedType("CompositeResult")]
    public class CompositeGameResult : GameResult {
        public int Count {
            get {
                return gameResults.Count;
            }
        }

        public GameResult this[int index] {
            get {
                return gameResults[index];
            }
        }


        private List<GameResult> gameResults = new List<GameResult>();


        /// <summary>
        /// Copies the items into its own list, so later changes to the caller's list don't show
        /// here; null leaves it empty.
        /// </summary>
        public CompositeGameResult(List<GameResult> gameResults = null) {
            if(gameResults != null) {
                this.gameResults.AddRange(gameResults);
            }
        }


        public void Add(GameResult gameResult) {
            gameResults.Add(gameResult);
        }
    }
}
