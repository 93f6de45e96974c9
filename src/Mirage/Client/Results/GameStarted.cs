/*
 * Signals the start of a game; it carries no data beyond its type.
 */
using Pelsara.Mirage.Client.Results;

namespace Pelsara.Mirage.Client.Results
{
    [GameResultTypeForSerializedType("GameStartedResult")]
    public class GameStarted : GameResult
    {
        public GameStarted()
        {
        }
    }
}
