/*
 * Builds level info from a packed array read as [level, experience, baseHP], so [4, 120, 30] gives
 * level 4; a null array leaves all three at zero.
 */
using Pelsara.Framework;

namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
	public class UserLevelData
	{
		public int level;
		public int experience;
		public int baseHP;

		public UserLevelData(int[] data)
		{
			if (data == null) {
				return;
			}
			level = data[0];
			experience = data[1];
			baseHP = data[2];
		}
	}
}
