/*
 * Signals that a game has resumed; the result carries no data.
 */
using Pelsara.Mirage.Client.Results;

namespace Pelsara.Mirage.Client.Results
{
    [GameResultTypeForSerializedType("GameResumedResult")]
    public class GameResumed : GameResult
    {
    }
}
