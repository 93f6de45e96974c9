/*
 * Opens the result window for the current game type when the game state machine starts a win or
 * lose transition. It pauses the music first and then plays the matching sound and tune.
 * Subscriptions are made in Start, so the state machine service must be available by then.
 */
using System;
using System.Collections.Generic;
using Pelsara.Framework.Attributes;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Audio;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.GameFlow;
using Pelsara.Mirage.StateMachine.Game;
using Pelsara.Mirage.UI.Widgets;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows
{
	public class GameplayEndWindowController : MonoBehaviour
	{
		/// <summary>
		/// Indexed by the integer value of GameType, so each game type in use needs an entry at its
		/// position or the lookup throws.
		/// </summary>
		[EnumAsIndex(typeof(GameType))]
		[SerializeField] private List<ModeScreens> ResultScreensPerGameMode;
		
		private ServiceReference<GameStateMachine> gameStateMachine;
		private ServiceReference<GameDataService> gameDataService;
		private ServiceReference<IWindowService> windowService;
		private ServiceReference<IMusicService> musicService;
		
		[SerializeField] private AudioContext onWinAudio;
		[SerializeField] private AudioContext onWinTune;
		[SerializeField] private AudioContext onLoseAudio;
		[SerializeField] private AudioContext onLoseTune;
		
		/// <summary>
		/// Result windows for one game type: one for a win and one for a loss.
		/// </summary>
		[Serializable]
		private class ModeScreens
		{
			[WindowIDEditorOptions(CanShowAsReference = false)]
			public WindowID winWindow;
			
			[WindowIDEditorOptions(CanShowAsReference = false)]
			public WindowID loseWindow;
		}
		
		public void Start()
		{
			gameStateMachine.Reference.GetTransition<WinGameTransition>().OnStartTransitionEvent += OnWinGameTransition;
			gameStateMachine.Reference.GetTransition<LoseGameTransition>().OnStartTransitionEvent += OnLoseGameTransition;
		}

		private void OnWinGameTransition()
		{
			musicService.Reference.PauseMusic();
			
			// For example, a GameType with value 2 reads the third entry.
			int index = (int)gameDataService.Reference.GameType;
			WindowID windowToShow = ResultScreensPerGameMode[index].winWindow;
			windowService.Reference.Open(windowToShow);
			
			onWinAudio.Play();
			onWinTune.Play();
		}

		private void OnLoseGameTransition()
		{
			musicService.Reference.PauseMusic();
			int index = (int)gameDataService.Reference.GameType; 
			WindowID windowToShow = ResultScreensPerGameMode[index].loseWindow;
			windowService.Reference.Open(windowToShow);
			
			onLoseAudio.Play();
			onLoseTune.Play();
		}
	}
}
