/*
 * Hook a pooled object implements to react to despawning.
 */
namespace Pelsara.Pooling
{
    public interface IOnDespawn
    {
        void OnDespawn();
    }
}
