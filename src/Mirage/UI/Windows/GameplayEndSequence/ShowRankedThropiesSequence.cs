/*
 * Connects RankingDisplay to the gameplay-end sequence: setup passes the update through, and start
 * plays the trophy animation, which calls the sequence's finish callback.
 */
using System;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.UI.Widgets.Ranking;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.GameplayEndSequence
{
	public class ShowRankedThropiesSequence : MonoBehaviour, IGameplayEndSequence
	{
		[SerializeField] private RankingDisplay rankingDisplay;
		
		public void SetupUserDataUpdate(UserDataUpdate userDataUpdate)
		{
			rankingDisplay.SetupUserDataUpdate(userDataUpdate);
		}
		
		public void OnStartSequence(Action sequenceFinished)
		{
			rankingDisplay.StartRankSequence(sequenceFinished);
		}
	}
}
