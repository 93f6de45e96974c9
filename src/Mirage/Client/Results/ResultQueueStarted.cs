/*
 * Carries no data and has no serialized-type attribute, unlike most results.
 */
using Pelsara.Mirage.Client.Results;

namespace Pelsara.Mirage.Client.Results
{
    public class ResultQueueStarted : GameResult
    {
        public ResultQueueStarted()
        {
        }
    }
}
