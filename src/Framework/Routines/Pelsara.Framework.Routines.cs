/*
 * Handle to a routine that can be polled for running or stopped and can be stopped, plus update
 * phases: normal, fixed and end of frame.
 */
namespace Pelsara.Framework.Routines
{
	public interface IRoutineYield
	{
		bool Running
		{
			get;
		}

		bool Stopped
		{
			get;
		}

		void Stop();
	}

	public enum UpdateType
	{
		Normal,
		Fixed,
		EndOfFrame
	}
}
