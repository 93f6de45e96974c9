/*
 * Feeds lists of game results into the match's result queue and checks the client models they
 * change: units on tiles, their strength, and the players' hands and mana. The constructor resets
 * the service locator and the model registry. It registers a game service that holds only the
 * queue, plus a card config manager with the single unit template U1. It also creates players p1
 * and p2 and two tiles, which the results and assertions then find by id through ClientModel
 * lookups.
 */
using System;
using System.Collections.Generic;
using Pelsara;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Configs.Units;
using Pelsara.Mirage.Multiplayer;
using MatchPlayer = Pelsara.Mirage.Client.Player;
using Promises;
using UnityEngine;
using Xunit;

[Collection("PlayerLoop")]
public class MatchModelTests
{
    /// <summary>
    /// The models need only the match's result queue of the game service.
    /// </summary>
    private class QueueOnlyGameService : IGameService
    {
        public event Action OnGameInitializedEvent, OnGameLoadedEvent, OnGameTerminatedEvent, OnLocalPlayerEndTurnEvent;
        public GameResultQueue GameResultQueue { get; } = new GameResultQueue();
        public MatchState MatchState { get; set; }
        public Options Options => null;
        public GameBoard GameBoard => null;
        /// <summary>
        /// The players are looked up by id on each read, so these return the ones the constructor
        /// registers as p1 and p2.
        /// </summary>
        public MatchPlayer LocalPlayer => ClientModel<MatchPlayer>.FromId("p1");
        public MatchPlayer RemotePlayer => ClientModel<MatchPlayer>.FromId("p2");
        public MatchPlayer BottomPlayer => LocalPlayer;
        public MatchPlayer TopPlayer => RemotePlayer;
        public MatchPlayer ActivePlayer => null;
        public bool IsSinglePlayer => false;
        public string CurrentMatchId => null;
        /// <summary>
        /// Any call to these members throws NotSupportedException and so fails the test.
        /// </summary>
        public MatchPlayer GetPlayer(PlayerType playerType) => throw new NotSupportedException();
        public bool IsPlayerActive(PlayerType playerType) => throw new NotSupportedException();
        public void StartSingleplayer() => throw new NotSupportedException();
        public void StartGame(MatchStartData matchStartData) => throw new NotSupportedException();
        public IPromise PlayCard(Card card, Tile target) => throw new NotSupportedException();
        public IPromise RecycleCard(Card card) => throw new NotSupportedException();
        public IPromise EndTurn() => throw new NotSupportedException();
        public IPromise ForfeitGame() => throw new NotSupportedException();
        public void Reset() => throw new NotSupportedException();
    }

    private readonly GameResultQueue queue;
    private readonly MatchPlayer local;
    private readonly Tile front;
    private readonly Tile back;

    public MatchModelTests()
    {
        // Removing all services and models first keeps the state of other test classes out of
        // these lookups.
        ServiceLocator.Default.RemoveAll();
        ClientModel.ClearAll();
        var gameService = new QueueOnlyGameService();
        Service<IGameService>.Register(gameService, true);
        var cardConfigs = new RemoteCardConfigManager();
        cardConfigs.AddCardTemplate(new UnitCardTemplate("U1", true, "Knight", Rarity.Common, Kingdom.Neutral, new List<UnitType>(), 2, 1,
            new List<CardLevel> { new UnitLevel(null, 3) }, null));
        Service<ICardConfigManager>.Register(cardConfigs, true);
        queue = gameService.GameResultQueue;
        local = new MatchPlayer("p1", "Local", 3, 3, 1, 0, 0, Color.white);
        // The remote player is held only by the registry, where RemotePlayer finds it.
        new MatchPlayer("p2", "Remote", 0, 3, 1, 0, 0, Color.white);
        front = new Tile("x0-y1", new IntVector2(0, 1));
        back = new Tile("x0-y2", new IntVector2(0, 2));
    }

    [Fact]
    public void AUnitSpawnsMovesLosesStrengthAndDies()
    {
        // A spawned unit is registered under its id for both Unit and TileObject lookups, placed
        // on its tile and controlled by p1.
        queue.Play(new List<GameResult> { new UnitSpawned("n1", "U1", 1, "p1", "x0-y1") });
        Unit unit = TileObject<Unit>.FromId("n1");
        Assert.Same(unit, ClientModel<TileObject>.FromId("n1"));
        Assert.Same(unit, front.Unit);
        Assert.Same(local, unit.Controller);
        Assert.Equal(3, unit.Strength);

        // The two results in one list apply in order: the unit moves from the front tile to the
        // back tile, then its strength falls to 0. It is then no longer alive, yet it stays on its
        // tile until TileObjectDestroyed removes it.
        queue.Play(new List<GameResult> { new TileObjectAdvanced("n1", "x0-y2", "move"), new TileObjectStrengthChanged("n1", -2) });
        Assert.Null(front.TileObject);
        Assert.Same(unit, back.Unit);
        Assert.Same(back, unit.LastTile);
        Assert.Equal(0, unit.Strength);
        Assert.False(unit.IsAlive);

        queue.Play(new List<GameResult> { new TileObjectDestroyed("n1") });
        Assert.Null(back.TileObject);
    }

    [Fact]
    public void APlayersHandAndManaFollowTheResults()
    {
        // The draw for p2 goes to the remote player, so the local hand holds only c1.
        queue.Play(new List<GameResult> { new CardDrawn("p1", "U1", "c1", 1), new CardDrawn("p2", "U1", "c2", 1), new ManaChanged("p1", 1), new MaxManaChanged("p1", 4) });
        Card card = ClientModel<Card>.FromId("c1");
        Assert.Equal(new[] { card }, local.Hand);
        Assert.Equal(1, local.CurrentMana);
        Assert.Equal(4, local.MaxMana);

        queue.Play(new List<GameResult> { new CardPlayed("c1", "x0-y1", "p1", "U1", 1) });
        Assert.Empty(local.Hand);
    }
}
