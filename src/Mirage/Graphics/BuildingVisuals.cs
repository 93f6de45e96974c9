/*
 * Shows one building on the board. On initialize it stores the building and its controller's
 * player type, instantiates the prefab from the card's tile object pool type as a child at local
 * origin, and tints it if the prefab has a PlayerColorVisualizer. It then subscribes to
 * strength-changed and destroyed results, filtered to this building. Reset removes the same
 * listener pair and destroys the prefab instance. Destruction is shared through destroyPromise:
 * DestroyBuilding plays the destroy animation, hands the building back to the visuals manager when
 * that animation ends, and stores a timed promise that OnBuildingDestroyed reuses if it is already
 * set. Clicking the building opens a detailed card popup.
 */
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Pooling;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Windows;
using Promises;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.Graphics
{
	public class BuildingVisuals : DataVisualizer<Building>, IPointerDownHandler
	{
		/// <summary>
		/// Seconds the destroy promise waits before it resolves.
		/// </summary>
		[SerializeField]
		private float deathToFinishTime = .5f;
		protected ServiceReference<IGameService> gameService;

		private ServiceReference<ICardCollectionManager> cardCollectionManager;
		private ServiceReference<VisualsManager> visualsManager;
		private ServiceReference<IGrid> grid;

		private Building building;
		public BuildingVisualsInstance BuildingObject
		{
			get
			{
				return this.buildingObject;
			}
		}

		private BuildingVisualsInstance buildingObject;
		[SerializeField]
		private StrengthIndicatorSubPrefab strengthIndicator;

		private PlayerType playerType;

		private AudioGroup spawnAudio;

		private IPromise destroyPromise = null;

		protected override void OnCreate()
		{
			// Set once at creation, so the indicator's minimum strength is 1.
			this.strengthIndicator.Instance.SetMinStrengthValue(1);
		}

		protected override void OnInitialize(Building target)
		{
			this.building = target;
			// Clearing the promise stops a destroy from an earlier building from being reused
			// after re-initialization.
			this.destroyPromise = null;

			this.playerType = this.Item.Controller.GetPlayerType();

			this.InstanatiateBuildingVisuals();

			var gameResultQueue = this.gameService.Reference.GameResultQueue;
			// IsResultForMe limits both listeners to results whose Building is this Item.
			gameResultQueue.AddResultListener<TileObjectStrengthChanged>(this.OnStrengthChanged, this.IsResultForMe);
			gameResultQueue.AddResultListener<TileObjectDestroyed>(this.OnBuildingDestroyed, this.IsResultForMe);

			this.strengthIndicator.Instance.SetPlayerSide(this.playerType);
		}

		protected override void OnReset()
		{
			var gameResultQueue = this.gameService.Reference.GameResultQueue;
			gameResultQueue.RemoveResultListener<TileObjectStrengthChanged>(this.OnStrengthChanged, this.IsResultForMe);
			gameResultQueue.RemoveResultListener<TileObjectDestroyed>(this.OnBuildingDestroyed, this.IsResultForMe);

			this.ReleaseBuildingVisuals();
		}

		private void OnStrengthChanged(TileObjectStrengthChanged gameResult)
		{
			this.strengthIndicator.Instance.SetStrengthValue(gameResult.Strength);
		}

		public void OnSpawn(Vector3 position, Quaternion rotation, Action onFinished)
		{
			this.transform.position = position;
			this.transform.rotation = rotation;
			// The strength is shown before the spawn animation starts, and the caller's callback
			// runs when that animation ends.
			this.strengthIndicator.Instance.SetStrengthValue(this.building.Strength);
			this.buildingObject.Spawn().OnEndedEvent += onFinished;
		}

		private void InstanatiateBuildingVisuals()
		{
			// An existing instance is destroyed first, so re-initializing never leaves two prefab
			// copies under this transform.
			if(this.buildingObject != null)
			{
				this.ReleaseBuildingVisuals();
			}

			var buildingPoolType = this.building.CardTemplate.Visuals.TileObjectPoolType;
			this.buildingObject = GameObject.Instantiate(buildingPoolType.Prefab).GetComponent<BuildingVisualsInstance>();
			this.buildingObject.transform.SetParent(this.transform, false);
			this.buildingObject.transform.localPosition = Vector3.zero;

			var colorVisualizer = this.buildingObject.GetComponent<PlayerColorVisualizer>();
			if(colorVisualizer != null)
			{
				colorVisualizer.SetPlayerColor(this.playerType);
			}
		}

		/// <summary>
		/// If DestroyBuilding has already run, its pending promise is reused, so the animation does
		/// not play twice; the promise is cleared after the callback runs.
		/// </summary>
		public void OnBuildingDestroyed(IBuildingResult gameResult, Action onFinished)
		{
			(this.destroyPromise ?? this.DestroyBuilding()).Then(() =>
			{
				onFinished();
				this.destroyPromise = null;
			});
		}

		public IPromise DestroyBuilding(string destroyAnimationTriggerOverride = null)
		{
			// A null override leaves the choice of trigger to the instance's Destroy.
			this.buildingObject.Destroy(destroyAnimationTriggerOverride).OnEndedEvent += () =>
			{
				this.visualsManager.Reference.ReleaseBuildingBisuals(this.building);
			};
			// The promise resolves deathToFinishTime seconds after it starts, not when the destroy
			// animation ends.
			this.destroyPromise = Promise.RoutineWaitForSeconds(this.deathToFinishTime);
			return this.destroyPromise;
		}

		private void ReleaseBuildingVisuals()
		{
			GameObject.Destroy(this.buildingObject.gameObject);
			this.buildingObject = null;
		}

		private bool IsResultForMe(IBuildingResult gameResult)
		{
			// Compares by reference with the currently shown building.
			return gameResult.Building == this.Item;
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			// Looks up the collection entry by the building's card template id and shows a large,
			// outlined card tinted in the controller's color.
			CollectionCard cardCollection = this.cardCollectionManager.Reference.GetCard(this.Item.CardTemplate.Id);
			var visuals = this.visualsManager.Reference.GetCardVisuals(this.Item, CardVisuals.Size.Big);
			visuals.Outline.SetColor(this.Item.Controller.Color);
			visuals.Outline.EnableOutline(true);
			DetailedCardPopupWindow.Show(visuals, this.Item.LastTile, cardCollection);
		}
	}
}
