using System;

public static class DateTimeExtensions
{
	/// <summary>
	/// Turns a unix timestamp (milliseconds) into a DateTime instance
	/// </summary>
	public static DateTime FromUnixTimestamp(ulong timestamp)
	{
		// Milliseconds are scaled to seconds before being added to the epoch; for example, 1500
		// becomes 1.5 seconds.
		return new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(timestamp * 0.001);
	}

	/// <summary>
	/// Turns a unix timestamp (milliseconds) into a DateTime instance
	/// </summary>
	public static DateTime FromUnixTimestamp(this DateTime time, ulong timestamp)
	{
		// The receiver is ignored, so the result depends only on timestamp.
		time = FromUnixTimestamp(timestamp);
		return time;
	}

	/// <summary>
	/// Returns the unix timestamp (milliseconds) of the DateTime instance
	/// </summary>
	public static ulong ToUnixTimestamp(this DateTime time)
	{
		TimeSpan timeSinceUnixEpoch = (time.Kind == DateTimeKind.Local ? time.ToUniversalTime() : time) - new DateTime(1970, 1, 1, 0, 0, 0, 0);
		return (ulong)timeSinceUnixEpoch.TotalMilliseconds;
	}
}
