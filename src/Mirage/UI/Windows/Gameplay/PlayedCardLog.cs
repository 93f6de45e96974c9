/*
 * Keeps a log of recent played cards as a pool of icon instances. The newest icon is placed at the
 * top, and the oldest is recycled once the log is full. Setup in OnWindowInitialized subscribes to
 * game start and end, works out on and off positions from the orientation, and builds the pool.
 * Buttons slide the panel in or out and store the choice in options storage. On each game start
 * that choice is restored, except in the single-player tutorial group, where the log and its
 * button are hidden.
 */
using System.Collections.Generic;
using Pelsara.Framework.Enums;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Results;
using Campaign = Pelsara.Mirage.Campaign;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Windows.Options;
using Pelsara.Mirage.Data;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
	public class PlayedCardLog : MonoBehaviour, IOnWindowInitialized
	{
		private readonly ServiceReference<IGameService> gameService;
		private readonly ServiceReference<Campaign.CampaignService> campaignService;

		[SerializeField] private CardIconVisuals logPrefab = null;
		[SerializeField] private int logLength = 5;
		[SerializeField] private Button onButton = null;
		[SerializeField] private Button offButton = null;

		private bool showing = true;
		private List<CardIconVisuals> visuals;
		private List<CardIconVisuals> activeVisuals;
		private ServiceReference<IWindowService> windowManagerReference;
		private GameResultQueue resultQueue => gameService.Reference.GameResultQueue;
		private WindowManager windowManager => windowManagerReference.Reference as WindowManager;
		private Vector3 inPos;
		private Vector3 onButtonInPos;
		private Vector3 outPos;
		private Vector3 onButtonOutPos;

		public virtual void OnWindowInitialized(Window window)
		{
			gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
			gameService.Reference.OnGameTerminatedEvent += OnGameTerminated;
			onButton.onClick.AddListener(AnimateIn);
			offButton.onClick.AddListener(AnimateOut);

			// Landscape slides the panel 400 units right to hide it, and other orientations slide
			// it 400 units left.
			float offsetX = (windowManagerReference.Reference.GetOrientationID() == OrientationID.Landscape) ? 400 : -400;
			inPos = transform.localPosition;
			outPos = inPos + Vector3.right * offsetX;
			onButtonInPos = onButton.transform.localPosition;
			onButtonOutPos = onButtonInPos + Vector3.right * offsetX;

			visuals = new List<CardIconVisuals>();
			activeVisuals = new List<CardIconVisuals>();
			// One icon more than logLength: with 5, six icons exist, and at most five are ever
			// active.
			for(int i = 0; i < (logLength + 1); i++)
			{
				CardIconVisuals cardIconVisuals = Instantiate(logPrefab);
				cardIconVisuals.gameObject.SetActive(false);
				cardIconVisuals.transform.SetParent(transform, false);
				cardIconVisuals.Create();
				visuals.Add(cardIconVisuals);
			}
		}

		private void OnGameInitialized()
		{
			// In the tutorial the method returns before registering the CardPlayed listener, so
			// nothing is logged.
			if(gameService.Reference.IsSinglePlayer && campaignService.Reference.SelectedGroup.Id == "tutorial")
			{
				gameObject.SetActive(false);
				onButton.gameObject.SetActive(false);
				return;
			}else
			{
				gameObject.SetActive(true);
				onButton.gameObject.SetActive(true);
			}
			
			resultQueue.AddResultListener<CardPlayed>(OnCardPlayed);

			// Defaults to enabled when nothing is stored.
			bool areCardsEnabled = DataStorage<OptionsDataKey>.GetData(OptionsDataKey.CardLogEnabled, true);
			if(areCardsEnabled)
			{
				// Shown: the panel is in view and the on-button is moved off to its out position.
				// Hidden: the reverse.
				onButton.transform.localPosition = onButtonOutPos;
				transform.localPosition = inPos;
			}else
			{
				onButton.transform.localPosition = onButtonInPos;
				transform.localPosition = outPos;
			}
		}

		private void AnimateIn()
		{
			// The choice is stored before animating, so the next game starts in the same state.
			DataStorage<OptionsDataKey>.SetData(OptionsDataKey.CardLogEnabled, true);
			transform.DOLocalMove(inPos, 0.4f);
			onButton.transform.DOLocalMove(onButtonOutPos, 0.4f);
		}

		private void AnimateOut()
		{
			DataStorage<OptionsDataKey>.SetData(OptionsDataKey.CardLogEnabled, false);
			transform.DOLocalMove(outPos, 0.4f);
			onButton.transform.DOLocalMove(onButtonInPos, 0.4f);
		}

		private void OnCardPlayed(CardPlayed gameResult)
		{
			// Must run before taking from the pool: when the log is full it returns the oldest
			// icon, so visuals[0] always exists.
			RecycleLastItem();

			CardIconVisuals cardIconVisuals = visuals[0];
			visuals.RemoveAt(0);
			activeVisuals.Add(cardIconVisuals);
			// First sibling puts the newest icon at the top of the layout order.
			cardIconVisuals.transform.SetAsFirstSibling();

			cardIconVisuals.Initialize(gameResult);
			cardIconVisuals.Display();
		}

		private void RecycleLastItem()
		{
			if(activeVisuals.Count != logLength)
			{
				return;
			}

			// Index 0 holds the oldest icon because new icons are appended at the end.
			CardIconVisuals cardIconVisuals = activeVisuals[0];
			activeVisuals.RemoveAt(0);
			cardIconVisuals.Reset();
			visuals.Add(cardIconVisuals);
		}

		private void OnGameTerminated()
		{
			// Every active icon is reset and returned to the pool, so the next game starts with a
			// full pool.
			for(int i = 0; i < activeVisuals.Count; i++)
			{
				activeVisuals[i].Reset();
				visuals.Add(activeVisuals[i]);
			}

			activeVisuals.Clear();
		}

		private void OnDestroy()
		{
			// Unsubscribes the handlers added in OnWindowInitialized.
			gameService.Reference.OnGameInitializedEvent -= OnGameInitialized;
			gameService.Reference.OnGameTerminatedEvent -= OnGameTerminated;
		}
	}
}
