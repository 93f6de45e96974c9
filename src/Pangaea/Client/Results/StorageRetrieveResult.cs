using System.Collections.Generic;

namespace Pelsara.Pangaea.Client.Results
{
    /// <summary>
    /// The stored values by identifier; identifiers with nothing stored are absent.
    /// </summary>
    public class StorageRetrieveResult<T>
    {
        public Dictionary<string, T> data;
    }
}
