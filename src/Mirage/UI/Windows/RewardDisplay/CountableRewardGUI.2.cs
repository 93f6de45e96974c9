using System.Collections;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
	/// <summary>
	/// A countable reward screen without its own animation settings: it names the reward type it
	/// shows and whether the reward window waits for the player.
	/// </summary>
	public abstract class CountableRewardGUI : CountableRewardGUI<AnimationParams>
	{
		public abstract RewardType RewardType { get; }

		public new virtual bool WaitForUserInput
		{
			get
			{
				return false;
			}
		}

		public virtual IEnumerator HideEnumerator(bool isLastElement = false)
		{
			return base.HideEnumerator();
		}
	}
}
