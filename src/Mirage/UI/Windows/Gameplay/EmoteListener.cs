/*
 * Connects emotes received from the multiplayer service's ReceiveEmoteListener to an EmoteDisplay.
 * It listens from game start until game end, and the mute toggle can call StartListening and
 * StopListening in between.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Graphics.EmoteVisualization;
using Pelsara.Mirage.Multiplayer;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
	public class EmoteListener : MonoBehaviour, IOnWindowInitialized
	{
		[SerializeField]
		private EmoteDisplay emoteDisplay;

		private ServiceReference<IGameService> gameService;

		private ServiceReference<MultiplayerService> multiplayerService;

		/// <summary>
		/// Guards StartListening so the same callback is not added twice.
		/// </summary>
		private bool listening;

		public void OnWindowInitialized(Window window)
		{
			gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
			gameService.Reference.OnGameTerminatedEvent += OnGameTerminated;
		}

		private void OnDestroy()
		{
			gameService.Reference.OnGameInitializedEvent -= OnGameInitialized;
			gameService.Reference.OnGameTerminatedEvent -= OnGameTerminated;
		}

		private void OnGameInitialized()
		{
			StartListening();
		}

		private void OnGameTerminated()
		{
			StopListening();
		}

		private void OnReceiveEmote(EmoteVisualsDataItem emote)
		{
			emoteDisplay.ShowEmote(emote);
		}

		/// <summary>
		/// There is no guard here, unlike StartListening: the callback removal is requested on
		/// every call.
		/// </summary>
		public void StopListening()
		{
			listening = false;
			multiplayerService.Reference.GetListener<ReceiveEmoteListener>().RemoveCallback(OnReceiveEmote);
		}

		public void StartListening()
		{
			if (!listening)
			{
				listening = true;
				multiplayerService.Reference.GetListener<ReceiveEmoteListener>().AddCallback(OnReceiveEmote);
			}
		}
	}
}
