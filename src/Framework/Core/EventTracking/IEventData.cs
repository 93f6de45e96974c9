namespace Pelsara.Framework.Core.EventTracking
{
    /// <summary>
    /// Marks the data of an event that an IEventTracker hands to its listeners.
    /// </summary>
    public interface IEventData
    {
    }
}
