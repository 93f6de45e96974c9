/*
 * Read-only account view: user id, level, rank, and counts of cards, gold, gems and fusion stones.
 */
namespace Pelsara.Mirage.Account
{
	public interface IAccountData
	{
		string UserId
		{
			get;
		}

		int Level
		{
			get;
		}

		int Rank
		{
			get;
		}

		int Cards
		{
			get;
		}

		int Gold
		{
			get;
		}

		int Gems
		{
			get;
		}

		int FusionStones
		{
			get;
		}
	}
}
