/*
 * Hook for objects that react to the back button.
 */
namespace Pelsara.Mirage.UI
{
    public interface IOnBackButtonPressed
    {
        void OnBackButtonPressed();
    }
}
