/*
 * Adds buttons to the "Cheats" tweak panel group. Each button sends one cheat message for the
 * current match through the multiplayer service. Four buttons send the same gameplay-cheat message
 * and differ only in its command string, while WinGame sends its own message type. Every button
 * reads the match ID from the game service's match state when it is clicked.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.TweakPanel;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using UnityEngine;

namespace Pelsara.Mirage.Cheats
{
	[TweakableClass("Cheats")]
	public class GameplayCheats : MonoBehaviour
	{
		/// <summary>
		/// Both services are reached through Reference on every click, and this class keeps no
		/// other state.
		/// </summary>
		private ServiceReference<MultiplayerService> mpService;
		private ServiceReference<IGameService> gameService;

		[TweakAction]
		private void GainMana()
		{
			// Pairs the command string with the current match ID, so the message names both the
			// action and the match it applies to.
			mpService.Reference.SendCheatMessage(new MessageSendGameplayCheat("mana", gameService.Reference.MatchState.MatchID));
		}

		[TweakAction]
		private void FillHandWithCards()
		{
			mpService.Reference.SendCheatMessage(new MessageSendGameplayCheat("draw", gameService.Reference.MatchState.MatchID));
		}

		[TweakAction]
		private void RecycleHand()
		{
			mpService.Reference.SendCheatMessage(new MessageSendGameplayCheat("recycle", gameService.Reference.MatchState.MatchID));
		}

		[TweakAction]
		private void ClearBoard()
		{
			mpService.Reference.SendCheatMessage(new MessageSendGameplayCheat("clear", gameService.Reference.MatchState.MatchID));
		}

		[TweakAction]
		private void WinGame()
		{
			mpService.Reference.SendCheatMessage(new MessageSendWinGame(gameService.Reference.MatchState.MatchID));
		}
	}
}
