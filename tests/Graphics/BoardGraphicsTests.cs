using System;
using System.Collections.Generic;
using System.Linq;
using Pelsara;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Client.Tasks;
using Pelsara.Mirage.Configs.AbilityTriggers;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Configs.Units;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.UI.CardVisualization;
using Player;
using Promises;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests in the same xunit collection run one at a time, not in parallel; these share the player
/// loop, the service locator and the static client models.
/// </summary>
[Collection("PlayerLoop")]
public class BoardGraphicsTests
{
    /// <summary>
    /// A match on a 4 by 7 board between p1 (local) and p2; the board graphics need only this.
    /// </summary>
    private class MatchService : IGameService
    {
        /// <summary>
        /// StartGame and Reset invoke their events directly with no null check, so the scene's
        /// graphics must have subscribed before either is called; the other two events are never
        /// raised here.
        /// </summary>
        public event Action OnGameInitializedEvent, OnGameLoadedEvent, OnGameTerminatedEvent, OnLocalPlayerEndTurnEvent;
        /// <summary>
        /// Set by the grid test to mirror the board, which swaps BottomPlayer and TopPlayer.
        /// </summary>
        public bool LocalOnTop;
        public GameResultQueue GameResultQueue { get; } = new GameResultQueue();
        public GameBoard GameBoard { get; } = new GameBoard(4, 7, "board");
        public MatchState MatchState { get; set; }
        public Options Options => null;
        /// <summary>
        /// The players are looked up by id on each access, so these resolve only after the
        /// constructor has created p1 and p2.
        /// </summary>
        public Pelsara.Mirage.Client.Player LocalPlayer => ClientModel<Pelsara.Mirage.Client.Player>.FromId("p1");
        public Pelsara.Mirage.Client.Player RemotePlayer => ClientModel<Pelsara.Mirage.Client.Player>.FromId("p2");
        public Pelsara.Mirage.Client.Player BottomPlayer => LocalOnTop ? RemotePlayer : LocalPlayer;
        public Pelsara.Mirage.Client.Player TopPlayer => LocalOnTop ? LocalPlayer : RemotePlayer;
        public Pelsara.Mirage.Client.Player ActivePlayer => LocalPlayer;
        public bool IsSinglePlayer => false;
        public string CurrentMatchId => "m1";
        public Pelsara.Mirage.Client.Player GetPlayer(PlayerType playerType) => playerType == PlayerType.LocalPlayer ? LocalPlayer : RemotePlayer;
        public bool IsPlayerActive(PlayerType playerType) => playerType == PlayerType.LocalPlayer;
        public void StartSingleplayer() => throw new NotSupportedException();
        /// <summary>
        /// The start data is ignored; starting only raises OnGameInitializedEvent for the graphics.
        /// </summary>
        public void StartGame(MatchStartData matchStartData) => OnGameInitializedEvent();
        public IPromise PlayCard(Card card, Tile target) => throw new NotSupportedException();
        public IPromise RecycleCard(Card card) => throw new NotSupportedException();
        public IPromise EndTurn() => throw new NotSupportedException();
        public IPromise ForfeitGame() => throw new NotSupportedException();
        public void Reset() => OnGameTerminatedEvent();
    }

    private readonly Host host = new Host(new PlayerOptions());
    private readonly MatchService game = new MatchService();
    private readonly VisualsManager visuals;

    /// <summary>
    /// Boots the player and builds its game scene around a match whose unit U1 (strength 3) plays
    /// its ability with the bolt damage listener, unit U2 with a listener the ability effect data
    /// does not hold, unit U3 with the push/pull damage listener, unit U4 with the destroy bolt
    /// listener, whose hero H1 has strength 5 and whose hero H2 plays its ability with the swarm
    /// dragon listener.
    /// </summary>
    public BoardGraphicsTests()
    {
        host.Boot();
        // Clears the models an earlier test left behind before this one's players and tiles are
        // created.
        ClientModel.ClearAll();
        // Runs game time ten times faster, so animated results finish within the frame limits
        // RunUntil is given.
        Time.timeScale = 10f;
        // Registered before the scene loads, so scene objects that look up IGameService during
        // their start find this match.
        Service<IGameService>.Register(game, true);
        // An asset the ability effect data does not hold; U2's visuals point at it by instance id
        // rather than by a path.
        var unknown = ScriptableObject.CreateInstance<TestAbilityListener>();
        unknown.name = "NoSuchListener";
        var cards = new RemoteCardConfigManager();
        cards.AddCardTemplate(Unit("U1", Visuals("{\"abilityEffectTypes\": [\"Enums/AbilityEffectData/GenericBoltDamageListener\"]}")));
        // JsonUtility writes an object reference as {"instanceID": n}, so this fills the field
        // with the asset created above.
        cards.AddCardTemplate(Unit("U2", Visuals("{\"abilityEffectTypes\": [{\"instanceID\": " + unknown.GetInstanceID() + "}]}")));
        cards.AddCardTemplate(Unit("U3", Visuals("{\"abilityEffectTypes\": [\"Enums/AbilityEffectData/PushPullDamageAbilityEffectListener\"]}")));
        cards.AddCardTemplate(Unit("U4", Visuals("{\"abilityEffectTypes\": [\"Enums/AbilityEffectData/GenericDestroyBoltListener\"]}")));
        cards.AddCardTemplate(new HeroCardTemplate("H1", true, "Hero", Rarity.Common, Kingdom.Neutral, new List<UnitType>(), 4, 1,
            new List<CardLevel> { new HeroLevel(null, 5) }, Visuals("{\"tileObjectPoolType\": \"Enums/TileObjectPoolData/Hero\"}")));
        cards.AddCardTemplate(new HeroCardTemplate("H2", true, "Hero", Rarity.Common, Kingdom.Neutral, new List<UnitType>(), 4, 1,
            new List<CardLevel> { new HeroLevel(null, 5) }, Visuals("{\"tileObjectPoolType\": \"Enums/TileObjectPoolData/Hero\", " +
                "\"abilityEffectTypes\": [\"Enums/AbilityEffectData/SwarmDragonAbilityEffectListener\"]}")));
        Service<ICardConfigManager>.Register(cards, true);
        // The constructed players are not kept; LocalPlayer and RemotePlayer find them through
        // ClientModel by id.
        new Pelsara.Mirage.Client.Player("p1", "Local", 3, 3, 1, 0, 0, Color.white);
        new Pelsara.Mirage.Client.Player("p2", "Remote", 3, 3, 1, 0, 0, Color.red);
        // Makes 28 tiles with ids of the form "x{x}-y{y}", so for example tile x1-y3 sits at (1,
        // 3).
        for (int x = 0; x < 4; x++)
            for (int y = 0; y < 7; y++)
                game.GameBoard.AddTile(new Tile("x" + x + "-y" + y, new IntVector2(x, y)));
        // The scene loads after every service it needs is registered. The two frames that follow
        // let its objects start, so VisualsManager is registered before it is read.
        UnityEngine.SceneManagement.SceneManager.LoadScene(1);
        host.RunFrames(2);
        visuals = Service<VisualsManager>.Instance;
        // Raises OnGameInitializedEvent, so the graphics set themselves up for this match.
        game.StartGame(null);
    }

    private static UnitCardTemplate Unit(string id, CardVisualsDataItem cardVisuals)
    {
        // Every unit template has a single level whose strength is 3, which the result list test
        // counts down to 0.
        return new UnitCardTemplate(id, true, "Knight", Rarity.Common, Kingdom.Neutral, new List<UnitType> { UnitType.Knight }, 2, 1,
            new List<CardLevel> { new UnitLevel(null, 3) }, cardVisuals);
    }

    private static CardVisualsDataItem Visuals(string json)
    {
        // FromJsonOverwrite sets only the fields named in the JSON; the others keep the defaults
        // of the fresh instance.
        var item = ScriptableObject.CreateInstance<CardVisualsDataItem>();
        JsonUtility.FromJsonOverwrite(json, item);
        return item;
    }

    /// <summary>
    /// Plays the results and runs frames until the queue has finished them.
    /// </summary>
    private void Play(params GameResult[] results)
    {
        bool finished = false;
        // Registered before the queue starts, so an immediate finish is still seen; the flag is
        // local to this call, so a listener left from an earlier call cannot set it.
        game.GameResultQueue.AddResultListener<ResultQueueFinished>(result => finished = true);
        game.GameResultQueue.Play(results.ToList());
        // The test fails here if the queue has not finished within the limit of 20 passed to
        // RunUntil.
        Assert.True(host.RunUntil(() => finished, 20));
    }

    private static GenericAbilityEffectResult Ability(string source, string sourceTile, string targetTile, int amount, string effectType = "Damage")
    {
        // One effect from a single source tile onto a single target tile, triggered on play and
        // owned by p1. For example, Ability("u1", "x1-y3", "x1-y4", 1) deals 1 damage to whatever
        // stands on x1-y4.
        return new GenericAbilityEffectResult(source, (int)AbilityTriggerType.OnPlay, "p1", new[]
        {
            new GenericAbilityEffectData
            {
                effectType = effectType, sourceTileIds = new[] { sourceTile },
                affectedTileData = new[] { new GenericAbilityEffectData.TileEffectData { tileId = targetTile, amount = amount } }
            }
        });
    }

    private static string[] ShownTexts()
    {
        // Passing true includes inactive objects, so a number that was shown and then hidden still
        // counts.
        return UnityEngine.Object.FindObjectsOfType(typeof(TMPro.TextMeshPro), true).Select(text => ((TMPro.TextMeshPro)text).text).ToArray();
    }

    [Fact]
    public void TheGridPlacesTilesFromTheLocalPlayersSideAndBack()
    {
        IGrid grid = Service<IGrid>.Instance;
        // With the local player at the bottom, column 1 and row 3 map to world x 2 and z 3, and to
        // UI x 2 and y 3.
        Assert.Equal(new Vector3(2, 0, 3), grid.CoordinatesToWorldPosition(new IntVector2(1, 3)));
        Assert.Equal(new Vector3(2, 3, 0), grid.CoordinatesToUIPosition(new IntVector2(1, 3)));
        // A world point inside that cell, away from its exact centre, still maps back to (1, 3).
        Assert.Equal(new IntVector2(1, 3), grid.WorldPositionToCoordinates(new Vector3(2.3f, 0.5f, 2.8f)));

        game.LocalOnTop = true;
        // Once the local player is on top, the board is mirrored: (1, 0) now lands at world (3, 0,
        // 6), and that point maps back to (1, 0).
        Assert.Equal(new Vector3(3, 0, 6), grid.CoordinatesToWorldPosition(new IntVector2(1, 0)));
        Assert.Equal(new IntVector2(1, 0), grid.WorldPositionToCoordinates(new Vector3(3, 0, 6)));
        // Tile x0-y0's visuals must sit exactly (3, 0, 6) away from the position the flipped grid
        // now gives for (0, 0).
        Assert.Equal(grid.CoordinatesToWorldPosition(new IntVector2(0, 0)), visuals.GetTileVisuals(ClientModel<Tile>.FromId("x0-y0")).transform.position + new Vector3(3, 0, 6));
    }

    [Fact]
    public void AResultListPlaysToItsEndAndLeavesTheVisualsOfThePiecesStillStanding()
    {
        // Trace: u1 spawns on x1-y1 and h1 on x1-y4, then u1 advances to x1-y3. The ability hits
        // h1 for 1, taking it from 5 to 4. In the attack each piece takes 3, leaving h1 at 1 and
        // u1 at 0, and u1 is destroyed. Only the hero should keep its visuals.
        Play(new TurnStarted("p1"),
            new UnitSpawned("u1", "U1", 1, "p1", "x1-y1"),
            new HeroSpawned("h1", "H1", 1, "p2", "x1-y4"),
            new TileObjectAdvanced("u1", "x1-y3", "move"),
            Ability("u1", "x1-y3", "x1-y4", 1), new TileObjectDamaged("h1", 1), new TileObjectStrengthChanged("h1", 4),
            new TileObjectAttacked("h1", "u1"), new TileObjectDamaged("h1", 3), new TileObjectDamaged("u1", 3),
            new TileObjectStrengthChanged("h1", 1), new TileObjectStrengthChanged("u1", 0),
            new TileObjectDestroyed("u1"),
            new TurnEnded("p1"));

        Unit unit = TileObject<Unit>.FromId("u1");
        Hero hero = TileObject<Hero>.FromId("h1");
        Assert.False(visuals.ExistsUnitVisuals(unit));
        Assert.True(visuals.ExistsHeroVisuals(hero));
        HeroVisuals heroVisuals = visuals.GetHeroVisuals(hero);
        // At column 1 and row 4 of the unmirrored board; h1 belongs to p2 on the top side, so it
        // is turned 180 degrees about the vertical axis.
        Assert.Equal(new Vector3(2, 0, 4), heroVisuals.WorldPosition);
        Assert.Equal(Quaternion.Euler(0, 180, 0), heroVisuals.Rotation);
        Assert.NotNull(heroVisuals.SpawnedPawn);
        // The strength indicator shows the hero's last strength of 1.
        Assert.Equal("1", heroVisuals.StrengthIndicator.Instance.GetComponentInChildren<TextMesh>(true).text);

        // Reset raises OnGameTerminatedEvent, and the graphics remove the hero's visuals in
        // response.
        game.Reset();
        Assert.False(visuals.ExistsHeroVisuals(hero));
        host.Shutdown();
    }

    [Fact]
    public void AnAbilityIsPlayedByTheListenerItsEffectIsNamedAfter()
    {
        // The pieces are spawned in an earlier queue run, so the ability's source and target
        // already have visuals.
        Play(new UnitSpawned("u1", "U1", 1, "p1", "x1-y1"), new HeroSpawned("h1", "H1", 1, "p2", "x1-y4"));
        Play(Ability("u1", "x1-y1", "x1-y4", 2));
        // U1's bolt damage listener shows the damage of 2 as "-2".
        Assert.Contains("-2", ShownTexts());
        host.Shutdown();
    }

    [Fact]
    public void AnAbilityResultWithoutMoveDataStillFinishesAndShowsItsNumbers()
    {
        // H2 is a second hero, owned by p1, whose visuals name the swarm dragon listener.
        Play(new UnitSpawned("u3", "U3", 1, "p1", "x1-y1"), new HeroSpawned("h1", "H1", 1, "p2", "x1-y4"),
            new HeroSpawned("h2", "H2", 1, "p1", "x2-y1"));
        // U3's push/pull listener gets an effect with no move data and must still finish and show
        // "-2".
        Play(Ability("u3", "x1-y1", "x1-y4", 2));
        Assert.Contains("-2", ShownTexts());
        // H2 heals u3 for 4, which is shown as a plain "4".
        Play(Ability("h2", "x2-y1", "x1-y1", 4, "Heal"));
        Assert.Contains("4", ShownTexts());
        host.Shutdown();
    }

    [Fact]
    public void ADestroyBoltAimedAtABaseFliesToTheBaseOfItsOwner()
    {
        // The bolt's destination is a child of the ability effects service's object, moved to a
        // known point for the check below.
        var remoteBase = ((Component)Service<IAbilityEffectsService>.Instance).transform.Find("remotePlayerPosition");
        remoteBase.position = new Vector3(0, 0, 9);
        // The base is placed straight on the tile model rather than through a result; it belongs
        // to the remote player.
        ClientModel<Tile>.FromId("x1-y6").PlaceTileObject(new Base("b2", 10, game.RemotePlayer));
        Play(new UnitSpawned("u4", "U4", 1, "p1", "x1-y1"));
        Play(Ability("u4", "x1-y1", "x1-y6", 0));
        // A bolt must end half a unit above the remote base point, within 0.01 of it.
        Assert.Contains(UnityEngine.Object.FindObjectsOfType(typeof(PlayBoltEffect), true),
            bolt => Vector3.Distance(((Component)bolt).transform.position, remoteBase.position + Vector3.up * 0.5f) < 0.01f);
        host.Shutdown();
    }

    [Fact]
    public void AnAbilityWhoseEffectNoListenerIsNamedAfterIsPassedOver()
    {
        // U2's visuals name a listener that the ability effect data does not hold.
        Play(new UnitSpawned("u2", "U2", 1, "p1", "x1-y1"), new HeroSpawned("h1", "H1", 1, "p2", "x1-y4"));
        Play(Ability("u2", "x1-y1", "x1-y4", 2));
        // With no listener, nothing plays the ability, so no "-2" is shown.
        Assert.DoesNotContain("-2", ShownTexts());
        host.Shutdown();
    }
}
