/*
 * Callback hook for objects notified when the game scene starts.
 */
namespace Pelsara.Mirage.SceneManagement
{
    public interface IOnGameSceneStart
    {
        void OnGameSceneStart();
    }
}
