/*
 * Gameplay-end step that hands its finish callback to the trials progress visualizer, which
 * decides when the step ends.
 */
using System;
using Pelsara.Framework.Attributes;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Configs.Stories;
using Pelsara.Mirage.Multiplayer;
using UnityEngine;
using UnityEngine.UI;
using Pelsara.Mirage.UI.Visualizers;


namespace Pelsara.Mirage.UI.Windows.GameplayEndSequence
{
	public class ShowTrialsProgressSequence : MonoBehaviour, IGameplayEndSequence
	{
		[SerializeField] private TrialsProgressVisualizer trialsProgress;
		
		/// <summary>
		/// The update is not used here.
		/// </summary>
		public void SetupUserDataUpdate(UserDataUpdate userDataUpdate)
		{
		}
		
		public void OnStartSequence(Action sequenceFinished)
		{
			trialsProgress.OnStartSequence(sequenceFinished);
		}
	}
}
