/*
 * Sets up a string data storage under a fixed key, run automatically by Unity when the runtime
 * loads.
 */
using Pelsara.Mirage.Data;
using UnityEngine;

namespace Pelsara.Mirage.Client
{
    public class CollectionDataStorage : DataStorage<string>
    {
        [RuntimeInitializeOnLoadMethod]
        private static void Initialize()
        {
            Initialize("MIRAGE_COLLECTION_DATA");
        }

    }
}
