/*
 * Shows the match result screen: it pauses music, plays the result sound and tune, shows the
 * end-screen animation and waits for the player. Hiding plays the hide animation and waits half a
 * second.
 */
using System.Collections;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Audio;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
	public class MatchResultGUI : BaseRewardGUI
	{
		private ServiceReference<IMusicService> musicService = new ServiceReference<IMusicService>();

		[SerializeField] private EndScreenAnimatorControllerSubPrefab matchResultAnimation;
		[SerializeField] private AudioContext matchResultAudio;
		[SerializeField] private AudioContext matchResultTune;

		public override IEnumerator ShowEnumerator()
		{
			musicService.Reference.PauseMusic();

			matchResultAudio.Play();
			matchResultTune.Play();

			matchResultAnimation.Instance.Show();

			// The player's input is only awaited after this delay has passed.
			const float waitBeforeMatchResultStage = 0.7f;

			yield return new WaitForSeconds(waitBeforeMatchResultStage);

			yield return WaitForUserInput();
		}

		public override IEnumerator HideEnumerator()
		{
			matchResultAnimation.Instance.Hide();

			var normalTime = 0.5f;
			
			yield return new WaitForSeconds(normalTime);
		}
	}
}
