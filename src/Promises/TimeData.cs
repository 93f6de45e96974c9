/*
 * Elapsed time and delta handed to timer predicates.
 */
namespace Promises
{
    public struct TimeData
    {
        public float elapsedTime;
        public float deltaTime;
    }
}
