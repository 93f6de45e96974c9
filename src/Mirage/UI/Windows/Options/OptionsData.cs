/*
 * Registers the options data storage under a fixed storage key through
 * RuntimeInitializeOnLoadMethod, which Unity runs on its own at startup.
 */
using Pelsara.Mirage.Data;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Options
{
    public class OptionsData : DataStorage<OptionsDataKey>
    {
        [RuntimeInitializeOnLoadMethod]
        private static void Initialize()
        {
            DataStorage<OptionsDataKey>.Initialize("MIRAGE_OPTIONS_DATA");
        }
    }
}
