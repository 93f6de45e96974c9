/*
 * Hook a pooled object implements to react to spawning.
 */
namespace Pelsara.Pooling
{
    public interface IOnSpawn
    {
        void OnSpawn();
    }
}
