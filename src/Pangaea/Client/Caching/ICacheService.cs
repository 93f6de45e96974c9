/*
 * String cache by key, read through a TryGetValue-style lookup.
 */
namespace Pelsara.Pangaea.Client.Caching
{
    public interface ICacheService
    {
        void CacheData(string key, string data);

        bool TryGetValue(string key, out string data);
    }
}
