/*
 * Records a counter's current value together with the amounts received and spent, and derives from
 * them the net change and the value before it.
 */
namespace Pelsara.Mirage.Multiplayer
{
	public class DataUpdate
	{
		private int current;

		private int spent;

		private int received;

		private bool hasAdUpgrade;

		public int Current => current;

		/// <summary>
		/// Previous undoes the net change: with current 50, received 20 and spent 5, Diff is 15 and
		/// Previous is 35.
		/// </summary>
		public int Previous => Current - Diff;

		public int Spent => spent;

		public int Received => received;

		public int Diff => received - spent;

		public bool HasAdUpgrade => hasAdUpgrade;

		/// <summary>
		/// Received comes before spent in the parameter list, and Copy passes them in that same
		/// order.
		/// </summary>
		public DataUpdate(int current, int received, int spent, bool hasAdUpgrade)
		{
			this.current = current;
			this.received = received;
			this.hasAdUpgrade = hasAdUpgrade;
			this.spent = spent;
		}

		public DataUpdate Copy()
		{
			return new DataUpdate(current, received, spent, hasAdUpgrade);
		}
	}
}
