/*
 * A client-side player whose hand and mana are kept current by game results instead of direct
 * calls. The constructor subscribes to the game service's result queue, pairing each handler with
 * a filter so only results for this player reach it. A Player can therefore be created only once
 * the game service and its result queue are reachable. GetPlayerType classifies the player by
 * comparing it with the service's local and remote players.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Configs.Players;
using System.Collections.Generic;

namespace Pelsara.Mirage.Client {
    public class Player : ClientModel<Player> {
        protected ServiceReference<IGameService> gameService = new ServiceReference<IGameService>();

        private string name = string.Empty;
        private List<Card> hand = new List<Card>();

        public string Name                  { get { return name; } }
        public int Rank                     { get; private set; }
        public int Trophies                 { get; private set; }
        public Kingdom Kingdom              { get; private set; }

        private UnityEngine.Color color;
        private int currentMana;
        private int maxMana;

        public UnityEngine.Color Color      { get { return color; } }
        public int CurrentMana              { get { return currentMana; } }
        public int MaxMana                  { get { return maxMana; } }

        public List<Card> Hand              { get { return hand; } }

        private IntVector2 direction;

        public IntVector2 Direction {
            get { return direction; }
            set { direction = value; }
        }

        /// <summary>
        /// The kingdom integer is cast to the Kingdom enum without any range check.
        /// </summary>
        public Player(string id, string name, int currentMana, int maxMana, int rank, int trophies, int kingdom, UnityEngine.Color color) : base(id) {
            this.name = name;
            this.currentMana = currentMana;
            this.maxMana = maxMana;
            Rank = rank;
            Trophies = trophies;
            Kingdom = (Kingdom)kingdom;
            this.color = color;

            GameResultQueue resultQueue = gameService.Reference.GameResultQueue;
            // Card results are filtered by their Owner and player results by their Player field;
            // both filters compare with this instance using ==.
            resultQueue.AddResultListener<CardDrawn>(OnCardDrawn, IsOwnedByMe);
            resultQueue.AddResultListener<CardDiscarded>(OnCardDiscarded, IsOwnedByMe);
            resultQueue.AddResultListener<CardPlayed>(OnCardPlayed, IsOwnedByMe);

            resultQueue.AddResultListener<ManaChanged>(OnManaChanged, IsPlayerMe);
            resultQueue.AddResultListener<MaxManaChanged>(OnMaxManaChanged, IsPlayerMe);
        }

        private void OnCardDrawn(CardDrawn gameResult) {
            hand.Add(gameResult.Card);
        }

        private void OnCardDiscarded(CardDiscarded gameResult) {
            // List.Remove does nothing when the card is not in the hand.
            hand.Remove(gameResult.Card);
        }

        /// <summary>
        /// A played card that is not in the hand leaves the hand unchanged.
        /// </summary>
        private void OnCardPlayed(CardPlayed gameResult) {
            if (hand.Contains(gameResult.Card)) {
                hand.Remove(gameResult.Card);
            }
        }

        private void OnManaChanged(ManaChanged gameResult) {
            // The result carries the new total, so the value is replaced rather than adjusted.
            currentMana = gameResult.NewValue;
        }

        private void OnMaxManaChanged(MaxManaChanged gameResult) {
            maxMana = gameResult.NewValue;
        }

        private bool IsOwnedByMe(ICardResult gameResult) {
            return gameResult.Owner == this;
        }

        private bool IsPlayerMe(IPlayerResult gameResult) {
            return gameResult.Player == this;
        }

        /// <summary>
        /// Returns None for a player who is neither the service's local nor its remote player.
        /// </summary>
        public PlayerType GetPlayerType() {
            if (this == gameService.Reference.LocalPlayer) {
                return PlayerType.LocalPlayer;
            } else if (this == gameService.Reference.RemotePlayer) {
                return PlayerType.RemotePlayer;
            } else {
                return PlayerType.None;
            }
        }
    }
}
