/*
 * Lets the tweak panel force the local player's rank, either to a preset or one step from the
 * stored rank. All three actions go through ForcePlayerRank. It clamps the rank and looks up the
 * minimum trophy count for it. It writes that count and the rank into the local user data, then
 * sends a reset message followed by a get-trophies message carrying the same count.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.TweakPanel;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Ranking;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using UnityEngine;

namespace Pelsara.Mirage.Cheats
{
	[TweakableClass("Cheats")]
	public class RankingCheats : MonoBehaviour
	{
		/// <summary>
		/// Each member's value is the rank number itself, so SetRank can pass the cast value
		/// straight through.
		/// </summary>
		private enum Rank
		{
			rank_30 = 30,
			rank_25 = 25,
			rank_20 = 20,
			rank_15 = 15,
			rank_10 = 10,
			rank_5 = 5,
			rank_1 = 1,
		}

		/// <summary>
		/// Has no member for 0, so an unset field casts to 0, which ForcePlayerRank clamps up to
		/// rank 1.
		/// </summary>
		[TweakableField(TweakFlag.Default)]
		private Rank rank;

		private ServiceReference<MultiplayerService> mpService;
		private ServiceReference<IRankingService> rankingService;
		private ServiceReference<UserDataService> userdataService;

		[TweakAction]
		public void SetRank()
		{

			ForcePlayerRank((int) rank);
		}

		[TweakAction]
		public void IncreaseRank()
		{
			var currentRank = userdataService.Reference.UserData.Rank;
			// Rank numbers fall as a player climbs, so increasing means subtracting one: rank 5
			// becomes 4, and rank 1 stays 1 after clamping.
			ForcePlayerRank(currentRank - 1);
		}

		[TweakAction]
		public void DecreaseRank()
		{
			var currentRank = userdataService.Reference.UserData.Rank;
			ForcePlayerRank(currentRank + 1);
		}

		private void ForcePlayerRank(int rank)
		{
			// Keeps the rank in the range 1 to LowestRank, so stepping past either end leaves the
			// rank at that end.
			rank = Mathf.Clamp(rank, 1, rankingService.Reference.LowestRank);
			int trophies = rankingService.Reference.GetMinTrophiesForRank(rank);
			userdataService.Reference.UserData.UpdateTrophyCount(trophies);
			userdataService.Reference.UserData.UpdateRank(rank);

			// The reset message goes out before the message carrying the trophy count that was
			// just written locally.
			mpService.Reference.SendCheatMessage(new MessageSendResetTrophies());
			mpService.Reference.SendCheatMessage(new MessageSendGetTrophies(trophies));
		}
	}
}
