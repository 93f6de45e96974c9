namespace Pelsara.Framework.Core.EventTracking
{
	/// <summary>
	/// The data of an event that an IEventTracker carries.
	/// </summary>
	public interface IEventData
	{
	}
}
