/*
 * Reward context: Default at zero, or Chest.
 */
namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
    public enum RewardContext
    {
        Default,
        Chest
    }
}
