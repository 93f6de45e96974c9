/*
 * Hook a pooled object implements to react to being pooled.
 */
namespace Pelsara.Pooling
{
    public interface IOnPool
    {
        void OnPool();
    }
}
