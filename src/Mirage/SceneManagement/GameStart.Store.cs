/*
 * Supplies the Unity IAP store service used on Android and iPhone.
 */
using Pelsara.Mirage.IAP;

namespace Pelsara.Mirage.SceneManagement
{
    public static partial class GameStart
    {
        static partial void CreateAppStoreService(ref IStoreService store)
        {
            store = new UnityIAPStoreService();
        }
    }
}
