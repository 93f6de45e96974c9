/*
 * Each option is a distinct power of two, so options can be OR-ed together into one mask.
 */
namespace Pelsara.Framework.Audio
{
	public enum AudioOption
	{
		Looping = 1,
		Persistent = 2,
		Tracking = 4,
		UniqueSource = 8,
		AllowOverflow = 16,
		Sound_2D = 32,
		SingleInstance = 64
	}
}
