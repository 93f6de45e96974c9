/*
 * Models a player's base on the board as a tile object with no template or tile, whose strength
 * tracks strength-changed results from the game result queue.
 */
using System;
using System.Linq;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.UI.CardVisualization;

namespace Pelsara.Mirage.Client.Board
{
    public class Base : TileObject<Base>
    {
        public override TileObjectType Type { get { return TileObjectType.Base; } }

        public Base(string id, int strength, Player controller) : base(id, null, null)
        {
            this.strength = strength;
            this.controller = controller;

            // IsBaseMe passes only results whose TileObject is this instance, so each base sees
            // just its own strength changes.
            gameService.Reference.GameResultQueue.AddResultListener<TileObjectStrengthChanged>(OnStrengthChanged, IsBaseMe);
        }

        private void OnStrengthChanged(TileObjectStrengthChanged gameResult)
        {
            // A negative reported strength, e.g. -3, is stored as 0.
            strength = Math.Max(0, gameResult.Strength);
        }
        
        private bool IsBaseMe(ITileObjectResult gameResult)
        {
            return gameResult.TileObject == this;
        }
    }
}
