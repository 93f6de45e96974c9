/*
 * Shows this player's mana as a label and a fill bar, driven by results from the game result
 * queue. Listeners are registered on game start and removed on termination with the same handlers
 * and filters. Turn results switch an inactive overlay and punch the icons: the player's own turn
 * clears the overlay and refreshes the fill, and the opponent's turn shows it. Callers can queue
 * mana with AddPendingMana and reveal it one unit at a time with IncreaseManaValue. While any
 * pending units remain, ManaChanged results are ignored so these steps control the display.
 */
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.SceneManagement;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
	public class ManaDisplayController : PlayerDisplayController, IOnGameSceneStart
	{
		[SerializeField] private TextMeshProUGUI manaLabel = null;
		[SerializeField] private Image manaActive = null;
		[SerializeField] private Image manaInactive = null;
		[SerializeField] private AudioContext manaFillSound = null;

		/// <summary>
		/// Audio service reference; this file only declares it.
		/// </summary>
		private readonly ServiceReference<IAudioService> audioManager = null;

		/// <summary>
		/// Float so the fill division below is floating point: 3 of 10 mana gives 0.3, not 0.
		/// </summary>
		private float displayedManaValue;
		private Tween manaTween;

		/// <summary>
		/// Count of units announced through AddPendingMana but not yet shown by IncreaseManaValue.
		/// </summary>
		private int pendingMana;
		private ManaChanged savedManaResult;

		/// <summary>
		/// Clears the displayed and pending counts when a new game scene starts, so nothing carries
		/// over from a previous game.
		/// </summary>
		public void OnGameSceneStart()
		{
			displayedManaValue = 0;
			pendingMana = 0;
		}

		protected override void OnGameInitialized()
		{
			base.OnGameInitialized();

			resultQueue.AddResultListener<ManaChanged>(OnManaChanged, IsPlayerMe);

			// These handlers are told apart only by their filters: another player's TurnStarted
			// goes to OnTurnEnded and this player's to OnMyTurnStarted. OnAnyTurnStarted receives
			// every TurnStarted.
			resultQueue.AddResultListener<TurnStarted>(OnTurnEnded, IsPlayerNotMe);
			resultQueue.AddResultListener<TurnStarted>(OnMyTurnStarted, IsPlayerMe);
			resultQueue.AddResultListener<TurnStarted>(OnAnyTurnStarted);

			manaLabel.text = player.CurrentMana.ToString();
			// The label stays hidden until the first TurnStarted arrives.
			manaLabel.gameObject.SetActive(false);
			// Max(1, …) keeps the divisor at least 1, so a maximum of 0 gives 0/1 = 0.
			manaActive.fillAmount = (float)player.CurrentMana / Mathf.Max(1, player.MaxMana);
			manaInactive.gameObject.SetActive(true);
		}

		protected override void OnGameTerminated()
		{
			base.OnGameTerminated();

			// Each removal repeats the handler and filter given at registration.
			resultQueue.RemoveResultListener<ManaChanged>(OnManaChanged, IsPlayerMe);

			resultQueue.RemoveResultListener<TurnStarted>(OnTurnEnded, IsPlayerNotMe);
			resultQueue.RemoveResultListener<TurnStarted>(OnMyTurnStarted, IsPlayerMe);
			resultQueue.RemoveResultListener<TurnStarted>(OnAnyTurnStarted);
		}

		private void OnTurnEnded(TurnStarted gameResult)
		{
			manaInactive.gameObject.SetActive(true);
			manaInactive.transform.DOPunchScale(Vector3.one * 0.3f, 0.4f, 4, 0.3f);
		}

		private void OnMyTurnStarted(TurnStarted gameResult)
		{
			manaInactive.gameObject.SetActive(false);
			manaActive.transform.parent.DOPunchScale(Vector3.one * 0.3f, 0.4f, 4, 0.3f);
			manaActive.fillAmount = (float)player.CurrentMana / Mathf.Max(1, player.MaxMana);
		}

		private void OnAnyTurnStarted(TurnStarted gameResult)
		{
			manaLabel.gameObject.SetActive(true);
		}

		private void OnManaChanged(ManaChanged gameResult)
		{
			// While queued units remain, IncreaseManaValue drives the value, and the authoritative
			// result is dropped.
			if(pendingMana > 0)
			{
				return;
			}

			SetCurrentManaValue(gameResult.NewValue);
		}

		public void IncreaseManaValue() 
		{
			if(manaTween != null)
			{
				// Kill(true) completes the running fill tween first, so the bar jumps to its
				// previous target before the new tween starts from there.
				manaTween.Kill(true);
				manaTween = null;
			}

			displayedManaValue++;
			SpendPendingMana();

			// Completes any running punch on this transform first, so repeated calls do not stack
			// scale offsets.
			transform.DOKill(true);
			transform.DOPunchScale(Vector3.one * 0.2f, 0.2f, 1, 0.3f);

			manaLabel.text = displayedManaValue.ToString();
			manaTween = manaActive.DOFillAmount(displayedManaValue / player.MaxMana, 0.6f).SetEase(Ease.InCirc);
		}

		public void SetCurrentManaValue(int newManaValue)
		{
			if(manaTween != null)
			{
				manaTween.Kill(true);
				manaTween = null;
			}

			displayedManaValue = newManaValue;
			manaLabel.text = displayedManaValue.ToString();
			manaTween = manaActive.DOFillAmount(displayedManaValue / player.MaxMana, 0.6f).SetEase(Ease.InCirc);
		}

		public void AddPendingMana() => pendingMana++;

		private void SpendPendingMana() => pendingMana--;
	}
}
