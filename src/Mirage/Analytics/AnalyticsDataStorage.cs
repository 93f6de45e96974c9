using Pelsara.Mirage.Data;
using UnityEngine;

namespace Pelsara.Mirage.Analytics
{
    /// <summary>
    /// The stored analytics properties (DataStorage&lt;AnalyticsDataKey&gt;), bound to their key at
    /// startup.
    /// </summary>
    public class AnalyticsDataStorage : DataStorage<AnalyticsDataKey>
    {
        [RuntimeInitializeOnLoadMethod]
        private static void Initialize()
        {
            Initialize("MIRAGE_ANALYTICS_DATA");
        }
    }
}
