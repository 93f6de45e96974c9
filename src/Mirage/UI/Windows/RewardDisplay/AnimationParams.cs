namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
    /// <summary>
    /// Marks the animation settings of a countable reward's display, one set per orientation.
    /// </summary>
    public interface AnimationParams
    {
    }
}
