/*
 * Owns the local player's card visuals during a match. On window initialization it registers
 * itself as a service, gives the bin, hand and drag-pointer controllers a back-reference, and
 * subscribes to game start and end. Each match start adds a listener for the local player's
 * CardDrawn results. That listener fetches visuals, hands them to the hand controller and tracks
 * them until they are removed or the match ends.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.UI.Visualizers;
using System.Collections.Generic;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
    public class PlayerCardVisualsController : MonoBehaviour, IOnWindowInitialized
    {
        [SerializeField]
        private BinController binController = null;

        [SerializeField]
        private HandVisualsController handVisualsController = null;

        [SerializeField]
        private CardDragPointer cardDragPointer = null;

        private ServiceReference<IGrid> grid = ServiceReference<IGrid>.Create();
        private ServiceReference<IGameService> gameService = ServiceReference<IGameService>.Create();
        private ServiceReference<VisualsManager> visualsManager = ServiceReference<VisualsManager>.Create();
        private ServiceReference<ICardCollectionManager> collectionManager = ServiceReference<ICardCollectionManager>.Create();
        private ServiceReference<IWindowService> windowService = ServiceReference<IWindowService>.Create();

        /// <summary>
        /// Every visuals object obtained in OnCardDrawnResult and not yet passed to RemoveCard;
        /// RemoveCard is the one place that releases them to VisualsManager.
        /// </summary>
        private List<CardVisuals> activeCards = new List<CardVisuals>();

        public BinController BinController { get { return binController; } }
        public HandVisualsController HandVisualsController { get { return handVisualsController; } }
        public CardDragPointer CardDragPointer { get { return cardDragPointer; } }

        public void OnWindowInitialized(Window window)
        {
            Service<PlayerCardVisualsController>.Register(this, true);

            handVisualsController.Controller = this;
            cardDragPointer.Controller = this;
            binController.Controller = this;

            gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
            gameService.Reference.OnGameTerminatedEvent += OnGameTerminated;
        }

        private void OnDestroy()
        {
            gameService.Reference.OnGameInitializedEvent -= OnGameInitialized;
            gameService.Reference.OnGameTerminatedEvent -= OnGameTerminated;
        }

        private void OnGameInitialized()
        {
            gameService.Reference.GameResultQueue.AddResultListener<CardDrawn>(OnCardDrawnResult, IsOwnedByMe);
        }

        /// <summary>
        /// Walks backwards because RemoveCard deletes from activeCards during the loop; a forward
        /// loop would skip every second entry.
        /// </summary>
        private void OnGameTerminated()
        {
            for (int i = activeCards.Count - 1; i >= 0; i--)
            {
                RemoveCard(activeCards[i]);
            }
        }

        private bool IsOwnedByMe(ICardResult gameResult)
        {
            return gameResult.Owner == gameService.Reference.LocalPlayer;
        }

        public void RemoveCard(CardVisuals visuals)
        {
            activeCards.Remove(visuals);
            visualsManager.Reference.ReleaseCardVisuals(visuals);
        }

        /// <summary>
        /// finishResult is called only after WaitForDrawAnimation seconds, so the result is
        /// reported finished once the hand has had time to start the draw animation.
        /// </summary>
        private void OnCardDrawnResult(CardDrawn gameResult, System.Action finishResult)
        {
            CardVisuals cardVisuals = visualsManager.Reference.GetPersistentCardVisuals(gameResult.Card, CardVisuals.Size.Small);
            activeCards.Add(cardVisuals);
            handVisualsController.AddNewCardFromDeck(cardVisuals);

            Routine.WaitForSeconds(WaitForDrawAnimation, finishResult);
        }

        /// <summary>
        /// Seconds to wait after a card is added to the hand before the CardDrawn result is
        /// finished.
        /// </summary>
        private const float WaitForDrawAnimation = 0.25f;
    }
}
