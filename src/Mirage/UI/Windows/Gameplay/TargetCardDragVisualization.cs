/*
 * Drag behaviour for cards that are dropped onto a board tile. Beginning a drag outlines the cells
 * where the card can be played. Each drag update projects the pointer onto the board, tracks the
 * tile under it and moves the target preview there. Dropping plays the card on that tile if its
 * rules allow and returns the game service's promise; otherwise a message explains the refusal and
 * a rejected promise is returned. Cancel and every drop remove the outline.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Camera;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Multiplayer.Ranking;
using Pelsara.Mirage.UI.Scene;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
    public class TargetCardDragVisualization : MonoBehaviour, ICardDragVisualization
    {
        /// <summary>
        /// Keys for the gameplay message service, chosen in PlayCard to explain why a drop was
        /// refused.
        /// </summary>
        private const string REQUIRE_NON_BUILDING = "require-non-building";
        private const string REQUIRE_NON_BASE = "require-non-base";
        private const string REQUIRE_TARGET = "require-target";
        private const string REQUIRE_ENEMY = "require-enemy";
        private const string REQUIRE_FRIENDLY = "require-friendly";
        private const string INVALID_PLACEMENT = "invalid-placement";
        private const string INVALID_PLACEMENT_TERRITORY = "invalid-placement-territory";

        private ServiceReference<VisualsManager> visualsManager = ServiceReference<VisualsManager>.Create();
        private ServiceReference<IGameService> gameService = ServiceReference<IGameService>.Create();
        private ServiceReference<IGrid> grid = ServiceReference<IGrid>.Create();
        private ServiceReference<GameplayMessageService> messageService = ServiceReference<GameplayMessageService>.Create();
        private ServiceReference<CameraController> cameraController = ServiceReference<CameraController>.Create();

        /// <summary>
        /// Tile currently under the drag pointer and shown in the target preview; null when off the
        /// board or once a card has been played.
        /// </summary>
        private Tile selectedTile = null;

        private CanvasGroup canvasGroup = null;
        private GridOutline targetOutline = null;

        private void Awake()
        {
            canvasGroup = GetComponent<CanvasGroup>();
        }

        public void OnBeginDrag(Vector3 dragPosition, CardVisuals cardVisuals)
        {
            ShowTargetOptions(cardVisuals);
        }

        public void OnDrag(Vector3 dragPosition, CardVisuals cardVisuals)
        {
            float distance = 0;
            // The pointer ray is intersected with the horizontal plane at y = 0, and the hit point
            // is converted to grid coordinates.
            Ray ray = cameraController.Reference.ActiveCamera.ScreenPointToRay(dragPosition);

            Plane plane = new Plane(Vector3.up, 0);
            plane.Raycast(ray, out distance);

            Debug.DrawRay(ray.origin, ray.direction * 300, Color.yellow);

            Vector3 mouseWordPosition = ray.origin + (ray.direction * distance);
            IntVector2 cellTarget = grid.Reference.WorldPositionToCoordinates(mouseWordPosition);

            Tile tile = gameService.Reference.GameBoard.GetTile(cellTarget);

            // Nothing changes while the pointer stays on the same tile, so the preview is not
            // shown again on every drag update.
            if (tile == selectedTile)
                return;

            // Leaving the board hides the preview; entering any tile moves it there with the
            // dragged card.
            if (selectedTile != null && tile == null)
            {
                visualsManager.Reference.GetTargetVisuals().Hide();
            }
            else if (tile != null)
            {
                if (tile == selectedTile)
                    return;

                visualsManager.Reference.GetTargetVisuals().Show(cardVisuals.Item as Card, cellTarget);
            }

            selectedTile = tile;
        }

        public void OnFieldEnter(CardVisuals cardVisuals)
        {
            cardVisuals.ShowAt(transform, Vector3.zero);
        }

        public void OnFieldExit(CardDragPointer pointer, CardVisuals cardVisuals)
        {
            cardVisuals.ShowAt(transform, Vector3.zero, 1f, default(Quaternion), true, true, false, CardVisuals.Size.None, 1f);
        }

        /// <summary>
        /// Drops the outline and, if a tile was selected, the preview, then forgets the tile so the
        /// next drag starts fresh.
        /// </summary>
        public void Cancel()
        {
            HideTargetOptions();

            if (selectedTile != null)
            {
                visualsManager.Reference.GetTargetVisuals().Hide();
                selectedTile = null;
            }
        }

        /// <summary>
        /// Play only goes ahead when a tile is selected and card.CanBePlayedAt accepts it; a
        /// rejection from the game service hides the preview.
        /// </summary>
        public Promises.IPromise PlayCard(CardVisuals cardVisuals)
        {
            Card card = cardVisuals.Item as Card;

            HideTargetOptions();

            if (selectedTile != null && card.CanBePlayedAt(selectedTile))
            {
                return PlayCard(card)
                    .Catch(ex => visualsManager.Reference.GetTargetVisuals().Hide());
            }
            else
            {
                // A refused drop on a tile picks one message. For a spell, an empty tile asks for
                // a target, a building or base gets its own refusal, an object controlled by the
                // local player asks for an enemy, and any other object asks for a friendly target.
                // For other cards, an occupied tile is an invalid placement and an empty one is
                // outside the allowed territory. With no tile, no message is shown.
                if (selectedTile != null && !card.CanBePlayedAt(selectedTile))
                {
                    if (card.CardType == Configs.Cards.CardType.Spell)
                    {
                        if (selectedTile.TileObject == null)
                        {
                            messageService.Reference.Show(REQUIRE_TARGET, true);
                        }
                        else
                        {
                            if (selectedTile.TileObject is Building || selectedTile.TileObject is Base)
                            {
                                if (selectedTile.TileObject is Building)
                                {
                                    messageService.Reference.Show(REQUIRE_NON_BUILDING, true);
                                }
                                else
                                {
                                    messageService.Reference.Show(REQUIRE_NON_BASE, true);
                                }
                            }
                            else if (selectedTile.TileObject.Controller == gameService.Reference.LocalPlayer)
                            {
                                messageService.Reference.Show(REQUIRE_ENEMY, true);
                            }
                            else
                            {
                                messageService.Reference.Show(REQUIRE_FRIENDLY, true);
                            }
                        }
                    }
                    else
                    {
                        if (selectedTile.TileObject != null)
                        {
                            messageService.Reference.Show(INVALID_PLACEMENT, true);
                        }
                        else
                        {
                            messageService.Reference.Show(INVALID_PLACEMENT_TERRITORY, true);
                        }
                    }
                }

                visualsManager.Reference.GetTargetVisuals().Hide();
                // Rejected with a null reason so the caller treats the drop as failed.
                return Promises.Promise.Rejected(null);
            }
        }

        /// <summary>
        /// Cards that need a target put the preview into its selected state; selectedTile is
        /// cleared before the game call so a later drag starts with no tile.
        /// </summary>
        private Promises.IPromise PlayCard(Card card)
        {
            if (card.NeedsTarget())
            {
                visualsManager.Reference.GetTargetVisuals().Select();
            }

            Tile target = selectedTile;
            selectedTile = null;

            return gameService.Reference.PlayCard(card, target);
        }

        /// <summary>
        /// Builds the outline from this card's play options; when there are none, no outline is
        /// drawn.
        /// </summary>
        private void ShowTargetOptions(CardVisuals cardVisuals)
        {
            PlayOptions options = gameService.Reference.Options.GetPlayOptions(cardVisuals.Item as Card);

            if (options != null)
            {
                targetOutline = new GridOutline(options.OptionGrid);
            }
        }

        private void HideTargetOptions()
        {
            if (targetOutline != null)
            {
                targetOutline.Destroy();
                targetOutline = null;
            }
        }
    }
}
