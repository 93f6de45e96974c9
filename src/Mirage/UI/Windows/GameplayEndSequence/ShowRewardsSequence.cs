/*
 * Gameplay-end step that keeps the user data update from setup and, on start, shows the reward
 * popup or finishes at once.
 */
using System;
using Pelsara.Mirage.Multiplayer;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.GameplayEndSequence
{
	public class ShowRewardsSequence : MonoBehaviour, IGameplayEndSequence
	{
		private UserDataUpdate userDataUpdate;
		
		public void SetupUserDataUpdate(UserDataUpdate userDataUpdate)
		{
			this.userDataUpdate = userDataUpdate;
		}
		
		public void OnStartSequence(Action sequenceFinished)
		{
			// With no stored update or an empty reward list, sequenceFinished is called directly,
			// so the next step runs without a popup.
			if (userDataUpdate != null && userDataUpdate.Rewards.Count > 0)
			{
				RewardPopupWindow.Show(sequenceFinished, userDataUpdate.Rewards);
			}
			else
			{
				sequenceFinished();
			}
		}
	}
}
