/*
 * Progress states of a campaign entry: locked, available or completed.
 */
namespace Pelsara.Mirage.Campaign
{
	public enum Progress
	{
		Locked,
		Available,
		Completed
	}
}
