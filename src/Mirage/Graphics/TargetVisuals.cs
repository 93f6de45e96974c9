/*
 * Drives the tile cursor and feedforward preview while a card is dragged over board coordinates.
 * Show hides the cursor over a Base tile; otherwise it decides whether the move is valid, places
 * or tweens the cursor, sets the animator bools, and replaces the current feedforward. Spells get
 * a pooled icon, and other cards get a FeedforwardVisualizer built from a walk of movement and
 * attack steps. Listeners added once the game initializes dim the preview while results play, then
 * hide everything when the queue finishes. Game termination destroys the visualizer.
 */
using DG.Tweening;
using Pelsara.Framework.Animations;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.UI.Scene.Feedforward;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Graphics
{
	public class TargetVisuals : MonoBehaviour
	{
		/// <summary>
		/// Opacity applied to an existing feedforward preview while the result queue is playing.
		/// </summary>
		private const float FEEDFORWARD_OPACITY_WHILE_PLAYING = 0.25f;
		[SerializeField]
		private Transform movementVisualsFill;
		[SerializeField]
		private Transform movementVisualsTip;

		[SerializeField]
		private GameObject battleObject;

		[SerializeField]
		private Animator animator;
		[SerializeField, AnimatorParameter(AnimatorControllerParameterType.Bool)]
		private string shownBool;
		[SerializeField, AnimatorParameter(AnimatorControllerParameterType.Bool)]
		private string isValidOption;
		[SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)]
		private string selectTrigger;
		[SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)]
		private string spawnTrigger;

		private ServiceReference<IGameService> gameService;
		private ServiceReference<IGrid> grid;

		private FeedforwardVisualizer feedforwardVisualizer;

		private PoolMember spellFeedforwardVisuals;
		private bool showSpellFeedforward = false;

		private void Start()
		{
			this.gameService.Reference.OnGameInitializedEvent += this.OnGameInitialized;
			this.gameService.Reference.OnGameTerminatedEvent += this.OnGameTerminatedEvent;
		}

		private void OnGameInitialized()
		{
			this.gameService.Reference.GameResultQueue.AddResultListener<ResultQueueStarted>(this.OnResultQueueStarted);
			this.gameService.Reference.GameResultQueue.AddResultListener<ResultQueueFinished>(this.OnResultQueueFinished);
		}

		private void OnGameTerminatedEvent()
		{
			this.DestroyCurrentVisualizer();
		}

		private void OnResultQueueStarted(ResultQueueStarted result)
		{
			if(this.feedforwardVisualizer != null)
			{
				this.feedforwardVisualizer.SetOpacity(FEEDFORWARD_OPACITY_WHILE_PLAYING);
			}
		}

		private void OnResultQueueFinished(ResultQueueFinished result)
		{
			this.animator.SetTrigger(this.spawnTrigger);
			this.Hide();
			this.DisableSpellFeedforwardVisuals(true);
		}

		public void Show(Card draggedCard, IntVector2 coordinates)
		{
			// A Base tile never shows a cursor or a preview.
			if(this.GetTileObjectAt(coordinates) is Base)
			{
				this.Hide();
				return;
			}

			// A card that needs no target is always valid; otherwise the card checks the tile.
			var valid = !draggedCard.NeedsTarget() || draggedCard.CanBePlayedAt(this.gameService.Reference.GameBoard.GetTile(coordinates));
			var worldPosition = this.grid.Reference.CoordinatesToWorldPosition(coordinates);
			// After Hide, the first Show jumps to the tile; later calls tween there over 0.07
			// seconds.
			if(this.hidden)
			{
				this.hidden = false;
				this.transform.position = worldPosition;
			}
			else
			{
				this.transform.DOMove(worldPosition, 0.07f);
			}
			this.animator.SetBool(this.isValidOption, valid);
			this.animator.SetBool(this.shownBool, true);

			// The previous visualizer is destroyed before a new one is built, so at most one
			// exists.
			this.DestroyCurrentVisualizer();

			if(valid)
			{
				if(draggedCard.CardType == Configs.Cards.CardType.Spell)
				{
					this.ShowSpellFeedforwardVisuals(worldPosition);
				}
				else
				{
					var potentialSteps = this.GetPotentialSteps(draggedCard, coordinates);
					this.feedforwardVisualizer = new FeedforwardVisualizer(potentialSteps);
				}
			}
			else
			{
				// An invalid target removes any spell icon that is showing.
				this.DisableSpellFeedforwardVisuals();
			}
		}

		private TileObject GetTileObjectAt(IntVector2 coordinates)
		{
			var tile = this.gameService.Reference.GameBoard.GetTile(coordinates);
			if(tile == null)
			{
				return null;
			}
			if(tile.TileObject == null)
			{
				return null;
			}
			return tile.TileObject;
		}

		private bool IsEnemy(TileObject tileObject)
		{
			// Any tile object not controlled by the local player counts as an enemy.
			return (tileObject.Controller != this.gameService.Reference.LocalPlayer);
		}

		/// <summary>
		/// Steps one column toward the board's center, or away from it when inverse is set. With
		/// width 6, x 3 gives 2 and x 2 gives 3.
		/// </summary>
		private IntVector2 GetPositionTowardsCenterOfGrid(IntVector2 coordinates, bool inverse = false)
		{
			if((coordinates.x >= this.gameService.Reference.GameBoard.Width / 2) ^ inverse)
			{
				return new IntVector2(coordinates.x - 1, coordinates.y);
			}
			return new IntVector2(coordinates.x + 1, coordinates.y);
		}

		/// <summary>
		/// Walks from the drop tile in the local player's forward direction and adds one step per
		/// tile. The budget is movement + 1 steps, so movement 2 yields up to three steps.
		/// </summary>
		private PotentialSteps GetPotentialSteps(Card draggedCard, IntVector2 coordinates)
		{
			PotentialSteps potentialSteps = new PotentialSteps(draggedCard);
			var sequence = potentialSteps.AddSequence();

			var movement = 0;
			// Cards that are not IVisualizableAsUnitCard get movement 0, which means a single step
			// on the drop tile.
			if(draggedCard is IVisualizableAsUnitCard)
			{
				movement = (draggedCard as IVisualizableAsUnitCard).Movement;
			}
			var forward = this.gameService.Reference.LocalPlayer.Direction;

			for(var i = movement; i >= 0;)
			{
				// Reaching an enemy base adds a final attack step and ends the walk.
				if(AttackStep.IsEnemyBasePosition(coordinates))
				{
					sequence.Add(new AttackStep(coordinates));
					break;
				}
				else if(this.gameService.Reference.GameBoard.GetTile(coordinates) == null)
				{
					// Leaving the board ends the walk.
					break;
				}

				var tileObject = this.GetTileObjectAt(coordinates);
				if(tileObject != null)
				{
					if(!this.IsEnemy(tileObject))
					{
						// A friendly object blocks the path with no step added.
						break;
					}
					sequence.Add(new AttackStep(coordinates, tileObject));
					if(i < 0)
					{
						break;
					}
					i--;
				}
				else
				{
					sequence.Add(new MovementStep(coordinates));
					if(i < 0)
					{
						break;
					}
					i--;
				}

				// Next tile preference: an enemy straight ahead, then an enemy toward the center,
				// then one away from the center, with the sideways moves skipping positions
				// already in the sequence; otherwise the walk moves forward.
				tileObject = this.GetTileObjectAt(coordinates + forward);
				if(tileObject != null && this.IsEnemy(tileObject))
				{
					coordinates += forward;
					continue;
				}

				var potentialCoordinate = this.GetPositionTowardsCenterOfGrid(coordinates);
				tileObject = this.GetTileObjectAt(potentialCoordinate);
				if(tileObject != null && this.IsEnemy(tileObject) && !sequence.ContainsPosition(potentialCoordinate))
				{
					coordinates = potentialCoordinate;
					continue;
				}

				potentialCoordinate = this.GetPositionTowardsCenterOfGrid(coordinates, true);
				tileObject = this.GetTileObjectAt(potentialCoordinate);
				if(tileObject != null && this.IsEnemy(tileObject) && !sequence.ContainsPosition(potentialCoordinate))
				{
					coordinates = potentialCoordinate;
					continue;
				}

				coordinates += forward;
			}
			return potentialSteps;
		}

		private void DestroyCurrentVisualizer()
		{
			if(this.feedforwardVisualizer != null)
			{
				this.feedforwardVisualizer.Destroy();
			}
			this.feedforwardVisualizer = null;
		}

		private bool hidden = true;

		/// <summary>
		/// Any icon already shown is despawned before a new one is spawned.
		/// </summary>
		private void ShowSpellFeedforwardVisuals(Vector3 position)
		{
			if(this.showSpellFeedforward)
			{
				this.DisableSpellFeedforwardVisuals();
			}
			this.showSpellFeedforward = true;

			this.spellFeedforwardVisuals = SimplePool.SpawnType(Pooling.FeedforwardVisualsPoolType.IconPlaceSpell);
			// Raised 0.011 above the tile position.
			this.spellFeedforwardVisuals.transform.position = position + (Vector3.up * .011f);
		}

		/// <summary>
		/// Despawns the icon and clears the shown flag only when an icon is shown and its instance
		/// is set.
		/// </summary>
		private void DisableSpellFeedforwardVisuals(bool forced = false)
		{
			if(!forced)
			{
				if(!this.showSpellFeedforward || this.spellFeedforwardVisuals == null)
				{
					return;
				}
			}

			if(this.showSpellFeedforward && this.spellFeedforwardVisuals != null)
			{
				this.showSpellFeedforward = false;

				this.spellFeedforwardVisuals.Despawn();
			}
		}

		/// <summary>
		/// Hiding drops the movement preview but leaves any spell icon in place.
		/// </summary>
		public void Hide()
		{
			this.animator.SetBool(this.shownBool, false);
			this.hidden = true;
			this.DestroyCurrentVisualizer();
		}

		public void Select()
		{
			this.animator.SetTrigger(this.selectTrigger);
		}
	}
}
