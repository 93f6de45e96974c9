/*
 * Holds the moves the client may make: for each playable card, the tiles it may target, plus the
 * cards that may be recycled. Options is built from prepared PlayOptions and a list of card ids,
 * which are resolved through ClientModel lookups. Queries match cards and tiles with == or the
 * list's default equality. Results come back as positions in those lists, wrapped in PlayOption or
 * RecycleOption, so callers send indices rather than ids. PlayOptions also builds a board-sized
 * grid that marks each target tile.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Cards;
using System;
using System.Collections.Generic;

namespace Pelsara.Mirage.Client {
    /// <summary>
    /// Holds CardIndex, a position in the Options play list, and TargetIndex, a position in that
    /// card's target list. TargetIndex can be -1 for a card that needs no target.
    /// </summary>
    public class PlayOption {
        private int cardIndex = 0;
        private int targetIndex = 0;

        public int CardIndex {
            get { return cardIndex; }
        }

        public int TargetIndex {
            get { return targetIndex; }
        }

        public PlayOption(int cardIndex, int targetIndex) {
            this.cardIndex = cardIndex;
            this.targetIndex = targetIndex;
        }
    }

    /// <summary>
    /// Holds CardIndex, the position of a card in the Options recycle list.
    /// </summary>
    public class RecycleOption {
        private int cardIndex = 0;

        public int CardIndex {
            get { return cardIndex; }
        }

        public RecycleOption(int cardIndex) {
            this.cardIndex = cardIndex;
        }
    }

    public class PlayOptions {
        private Card card;
        private List<Tile> targets;

        private bool[,] optionGrid = null;
        private ServiceReference<IGameService> gameService = new ServiceReference<IGameService>();

        public Card Card                { get { return card; } }
        public List<Tile> Targets       { get { return targets; } }

        /// <summary>
        /// Built on the first read and then cached, sized to the board's dimensions at that moment.
        /// For example, a target at (2,3) sets [2,3] to true and every other cell stays false. A
        /// target coordinate outside the board would throw when indexed.
        /// </summary>
        public bool[,] OptionGrid {
            get {
                if (optionGrid == null) {
                    optionGrid = new bool[gameService.Reference.GameBoard.Width, gameService.Reference.GameBoard.Height];

                    for (int i = 0; i < targets.Count; i++) {
                        IntVector2 coords = targets[i].Coordinates;
                        optionGrid[coords.x, coords.y] = true;
                    }
                }

                return optionGrid;
            }
        }

        /// <summary>
        /// Ids are resolved in order, so the Targets order follows targetIds, and TargetIndex
        /// refers to that order.
        /// </summary>
        public PlayOptions(string cardId, List<string> targetIds) {
            card = ClientModel<Card>.FromId(cardId);

            targets = new List<Tile>();
            for (int i = 0; i < targetIds.Count; i++) {
                targets.Add(ClientModel<Tile>.FromId(targetIds[i]));
            }
        }
    }

    public class Options {
        private List<PlayOptions> playOptions;
        private List<Card> recycleOptions;

        public bool HasOptions          { get { return playOptions.Count > 0; } }
        public bool HasRecycleOptions   { get { return recycleOptions.Count > 0; } }

        public Options(List<PlayOptions> playOptions, List<string> recycleOptionIds) {
            this.playOptions = playOptions;

            recycleOptions = new List<Card>();
            for (int i = 0; i < recycleOptionIds.Count; i++) {
                recycleOptions.Add(ClientModel<Card>.FromId(recycleOptionIds[i]));
            }
        }

        /// <summary>
        /// FindIndex returns the first match, so a card listed twice resolves to its first entry;
        /// it returns -1 when no entry holds the card.
        /// </summary>
        private int GetCardIndex(Card card) {
            return playOptions.FindIndex(o => o.Card == card);
        }

        private int GetTargetIndex(Card card, Tile target) {
            int cardIndex = GetCardIndex(card);
            if (cardIndex < 0) { return -1; }

            // Position of the tile in the matched card's target list, or -1 when the tile is
            // absent.
            return playOptions[cardIndex].Targets.FindIndex(t => target == t);
        }

        public PlayOptions GetPlayOptions(Card card) {
            if (CanPlayCard(card)) {
                return playOptions[GetCardIndex(card)];
            }
            return null;
        }


        public bool CanPlayCard(Card card) {
            return GetCardIndex(card) >= 0;
        }

        /// <summary>
        /// GetTargetIndex already returns -1 for an unknown card, so the first check only
        /// short-circuits the second lookup.
        /// </summary>
        public bool CanPlayCardAt(Card card, Tile target) {
            return GetCardIndex(card) >= 0 && GetTargetIndex(card, target) >= 0;
        }

        public PlayOption GetPlayOption(Card card, Tile target) {
            int cardIndex = GetCardIndex(card);
            int targetIndex = GetTargetIndex(card, target);

            // A card that needs no target is still playable with a tile outside its list; for
            // example, the card at index 0 gives PlayOption(0, -1). An unmatched card returns null
            // before NeedsTarget is ever called.
            if (cardIndex < 0 || (card.NeedsTarget() && targetIndex < 0)) {
                return null;
            }
            
            return new PlayOption(cardIndex, targetIndex);
        }

        public bool CanRecycleCard(Card card) {
            return GetRecycleOption(card) != null;
        }

        /// <summary>
        /// IndexOf uses the list's default equality, and the index it finds is what gets sent back
        /// as the recycle position.
        /// </summary>
        public RecycleOption GetRecycleOption(Card card) {
            int cardIndex = recycleOptions.IndexOf(card);
            if (cardIndex < 0) { return null; }

            return new RecycleOption(cardIndex);
        }
        
        /// <summary>
        /// Comma-joined card names, for example "PlayOptions:[A,B], RecycleOptions:[]" when nothing
        /// can be recycled.
        /// </summary>
        public override string ToString() {
            string playableCards = "";
            for (int i = 0; i < playOptions.Count; i++) {
                playableCards += (playableCards.Length > 0 ? "," : "") + playOptions[i].Card.CardName;
            }

            string recyclableCards = "";
            for (int i = 0; i < recycleOptions.Count; i++) {
                recyclableCards += (recyclableCards.Length > 0 ? "," : "") + recycleOptions[i].CardName;
            }

            return string.Format("PlayOptions:[{0}], RecycleOptions:[{1}]", playableCards, recyclableCards);
        }
    }
}
