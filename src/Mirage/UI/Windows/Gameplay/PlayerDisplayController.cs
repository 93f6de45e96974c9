/*
 * Base for components that show one seat's data in a match. playerType picks the seat: its player
 * is looked up when the game initializes and cleared when it terminates, so subclasses may read
 * player only between those events. The helper predicates compare a result's owner or player with
 * that seat and can serve as result-queue filters.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Results;
using UnityEngine;
using Pelsara.Mirage.Configs.Players;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
    public abstract class PlayerDisplayController : MonoBehaviour, IOnWindowInitialized
    {
        [SerializeField]
        private PlayerType playerType;

        /// <summary>
        /// Null outside a running game; set in OnGameInitialized and cleared in OnGameTerminated.
        /// </summary>
        protected Player player = null;

        protected ServiceReference<IGameService> gameService = ServiceReference<IGameService>.Create();
        protected GameResultQueue resultQueue { get { return gameService.Reference.GameResultQueue; } }

        /// <summary>
        /// Overrides must call base to keep the game event subscriptions.
        /// </summary>
        public virtual void OnWindowInitialized(Window window)
        {
            gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
            gameService.Reference.OnGameTerminatedEvent += OnGameTerminated;
        }

        private void OnDestroy()
        {
            gameService.Reference.OnGameInitializedEvent -= OnGameInitialized;
            gameService.Reference.OnGameTerminatedEvent -= OnGameTerminated;
        }

        protected virtual void OnGameInitialized()
        {
            player = gameService.Reference.GetPlayer(playerType);
        }

        protected virtual void OnGameTerminated()
        {
            player = null;
        }

        protected bool IsOwnerMe(ICardResult gameResult)
        {
            return gameResult.Owner == player;
        }

        protected bool IsPlayerMe(IPlayerResult gameResult)
        {
            return gameResult.Player == player;
        }

        protected bool IsPlayerNotMe(IPlayerResult gameResult)
        {
            return !(gameResult.Player == player);
        }
    }
}
