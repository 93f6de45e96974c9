namespace Pelsara.Framework.Core.EventTracking
{
    /// <summary>
    /// Marks the data an event tracker carries.
    /// </summary>
    public interface IEventData
    {
    }
}
