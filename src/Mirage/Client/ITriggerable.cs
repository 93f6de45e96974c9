namespace Pelsara.Mirage.Client
{
    /// <summary>
    /// Marks what an ability can be triggered on: cards and pieces.
    /// </summary>
    public interface ITriggerable
    {
    }
}
