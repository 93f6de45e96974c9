/*
 * Landscape version of the played-card log, with the same pool of icons and recycling as the
 * portrait log. Instead of tweening stored positions, it calls AnimateOnOffScreen components on
 * the panel and its button. The enabled option defaults to off here, and it moves the panel only
 * when the option is on at game start. EnableCardLog and DisableCardLog only store the option.
 * Window setup must run first, since it subscribes to game events and builds the pool that card
 * results draw from.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.Data;
using Pelsara.Mirage.UI.Windows.Options;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Pelsara.Mirage.Campaign;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
	public class PlayerCardLogLandscapeController : MonoBehaviour, IOnWindowInitialized
	{
		[SerializeField] private CardIconVisuals logPrefab = null;
		[SerializeField] private int logLength = 5;
		[SerializeField] private Button onButton = null;
		[SerializeField] private Transform background = null;

		private bool showing = true;
		private ServiceReference<IWindowService> windowManagerReference;
		private readonly ServiceReference<IGameService> gameService;
		private readonly ServiceReference<CampaignService> campaignService;
		private List<CardIconVisuals> visuals;
		private List<CardIconVisuals> cardIconVisualsList;
		private GameResultQueue gameResultQueue => gameService.Reference.GameResultQueue;
		private WindowManager windowManager => windowManagerReference.Reference as WindowManager;

		private void OnGameInitialized()
		{
			// The tutorial group hides the log and returns before the CardPlayed listener is
			// added.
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

			// When the option is off or missing, nothing is moved and the scene layout is left as
			// it is.
			if(DataStorage<OptionsDataKey>.GetData(OptionsDataKey.CardLogEnabled, false))
			{
				gameObject.GetComponent<AnimateOnOffScreen>().AnimateToOnScreen(true);
				onButton.GetComponent<AnimateOnOffScreen>().AnimateToOffScreen(true);
			}

			gameResultQueue.AddResultListener<CardPlayed>(OnCardPlayed);
		}

		private void OnCardPlayed(CardPlayed gameResult)
		{
			// Frees the oldest icon when the log already holds logLength entries, so with 5 the
			// sixth pooled icon is always available.
			RecycleLastItem();

			CardIconVisuals cardIconVisuals = visuals[0];
			visuals.RemoveAt(0);
			cardIconVisuals.transform.SetAsFirstSibling();

			cardIconVisuals.Initialize(gameResult);
			cardIconVisuals.Display();
			// Moving the background to first sibling after the icon keeps it drawn behind the
			// newest icon.
			background.SetAsFirstSibling();
			cardIconVisualsList.Add(cardIconVisuals);
		}

		private void RecycleLastItem()
		{
			if(cardIconVisualsList.Count != logLength)
			{
				return;
			}

			// The list is in play order, so index 0 is the oldest shown card.
			CardIconVisuals cardIconVisuals = cardIconVisualsList[0];
			cardIconVisualsList.RemoveAt(0);
			cardIconVisuals.Reset();
			visuals.Add(cardIconVisuals);
		}

		private void OnGameTerminated()
		{
			// Returns every shown icon to the pool after resetting it.
			for(int i = 0; i < cardIconVisualsList.Count; i++)
			{
				cardIconVisualsList[i].Reset();
				visuals.Add(cardIconVisualsList[i]);
			}

			cardIconVisualsList.Clear();
		}

		private void OnDestroy()
		{
			gameService.Reference.OnGameInitializedEvent -= OnGameInitialized;
			gameService.Reference.OnGameTerminatedEvent -= OnGameTerminated;
		}


		public virtual void OnWindowInitialized(Window window)
		{
			gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
			gameService.Reference.OnGameTerminatedEvent += OnGameTerminated;

			visuals = new List<CardIconVisuals>();
			cardIconVisualsList = new List<CardIconVisuals>();
			// Creates logLength + 1 inactive icons under this transform, one more than can be
			// active at once.
			for(int i = 0; i < (logLength + 1); i++)
			{
				CardIconVisuals cardIconVisuals = Instantiate(logPrefab);
				cardIconVisuals.gameObject.SetActive(false);
				cardIconVisuals.transform.SetParent(transform, false);
				cardIconVisuals.Create();
				visuals.Add(cardIconVisuals);
			}
		}

		public void EnableCardLog()
		{
			// Stores the option only; the new state takes effect at the next game start.
			DataStorage<OptionsDataKey>.SetData(OptionsDataKey.CardLogEnabled, true);
		}

		public void DisableCardLog()
		{
			DataStorage<OptionsDataKey>.SetData(OptionsDataKey.CardLogEnabled, false);
		}
	}
}
