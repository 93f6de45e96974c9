/*
 * Declares the match contract: lifecycle events, match state and board access, player lookup by
 * type or role, single-player or data-driven start, and turn actions.
 */
using Promises;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Multiplayer;
using System;

namespace Pelsara.Mirage.Client
{

    public interface IGameService {

        event Action OnGameInitializedEvent;
        event Action OnGameLoadedEvent;
        event Action OnGameTerminatedEvent;

        /// <summary>
        /// This event is called when local player ends his/her turn.
        /// </summary>
        event Action OnLocalPlayerEndTurnEvent;

        /// <summary>
        /// Match state is settable from outside, unlike the other properties.
        /// </summary>
        MatchState MatchState { get; set; }
        Options Options { get; }
        GameResultQueue GameResultQueue { get; }
        GameBoard GameBoard { get; }
        Player GetPlayer(PlayerType playerType);
        bool IsPlayerActive(PlayerType playerType);
        Player LocalPlayer { get; }
        Player RemotePlayer { get; }
        Player BottomPlayer { get; }
        Player TopPlayer { get; }
        Player ActivePlayer { get; }
        bool IsSinglePlayer { get; }
        string CurrentMatchId { get; }
        void StartSingleplayer();
        void StartGame(MatchStartData matchStartData);
        /// <summary>
        /// Card plays, recycling, ending the turn and forfeiting each return an IPromise for
        /// callers to chain on; the target tile defaults to null.
        /// </summary>
        IPromise PlayCard(Card card, Tile target = null);
        IPromise RecycleCard(Card card);
        IPromise EndTurn();
        IPromise ForfeitGame();
        void Reset();
    }
}
