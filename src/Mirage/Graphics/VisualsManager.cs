/*
 * Keeps one visuals object for each tile, unit, hero and building in dictionaries keyed by the
 * game item, and pools card visuals. It registers itself as four services in Awake and follows the
 * game service's initialize and terminate events from Start to OnDestroy. Between those events it
 * listens on the result queue: spawn results create or fetch a piece's visuals and call its
 * OnSpawn, and a resume does the same for every piece already on the board. Card visuals move
 * between the active list and the pool stack, and a persistent card is one whose active visuals
 * are also kept in a card-keyed map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.UI;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;

namespace Pelsara.Mirage.Graphics
{
    /// <summary>
    /// The scene service that makes, finds and releases the visuals of tiles, pieces, bases,
    /// cards and the drag target. Unit, hero and building visuals are made on first request, which
    /// a spawn result or a resume makes, and released when the piece dies or the game ends. Card
    /// visuals are pooled; a persistent one stays with its card until released.
    /// </summary>
    public class VisualsManager : MonoBehaviour, ITileGraphicsLocator, ICardGraphicsLocator, IUnitVisualsLocator
    {
        [SerializeField]
        private GameObject tileVisualsPrefab;
        [SerializeField]
        private GameObject cardVisualsPrefab;
        [SerializeField]
        private GameObject unitVisualsPrefab;
        [SerializeField]
        private GameObject heroVisualsPrefab;
        [SerializeField]
        private GameObject buildingVisualsPrefab;
        [SerializeField]
        private TargetVisuals targetVisuals;

        private ServiceReference<IGameService> gameService;
        private ServiceReference<IGrid> grid;

        /// <summary>
        /// A piece or tile has visuals only while it is a key here; only GetVisuals, GetTileVisuals
        /// and ReleaseVisuals write these four dictionaries.
        /// </summary>
        private Dictionary<Tile, TileVisuals> tileVisuals = new Dictionary<Tile, TileVisuals>();
        private Dictionary<Unit, UnitVisuals> unitVisuals = new Dictionary<Unit, UnitVisuals>();
        private Dictionary<Hero, HeroVisuals> heroVisuals = new Dictionary<Hero, HeroVisuals>();
        private Dictionary<Building, BuildingVisuals> buildingVisuals = new Dictionary<Building, BuildingVisuals>();
        private Dictionary<PlayerType, BaseVisuals> baseVisuals = new Dictionary<PlayerType, BaseVisuals>();
        /// <summary>
        /// Every value here is also in activeCardVisuals, because GetPersistentCardVisuals takes
        /// its visuals from GetCardVisuals.
        /// </summary>
        private Dictionary<Card, CardVisuals> persistentCardVisuals = new Dictionary<Card, CardVisuals>();
        private List<CardVisuals> activeCardVisuals = new List<CardVisuals>();
        /// <summary>
        /// Released card visuals wait here inactive; a card visuals is either in activeCardVisuals
        /// or on this stack, never in both.
        /// </summary>
        private Stack<CardVisuals> pooledCardVisuals = new Stack<CardVisuals>();

        private void Awake()
        {
            // The same object is reached through its own type and through each of the three
            // locator interfaces.
            Service<VisualsManager>.Register(this, true);
            Service<ITileGraphicsLocator>.Register(this, true);
            Service<ICardGraphicsLocator>.Register(this, true);
            Service<IUnitVisualsLocator>.Register(this, true);
        }

        private void Start()
        {
            // These subscriptions are removed in OnDestroy, so the queue listeners below exist
            // only between a game's initialization and its termination.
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
            var gameResultQueue = gameService.Reference.GameResultQueue;
            // Spawn handlers pass the queue's onFinished on to OnSpawn; for a unit it runs once
            // its squad's pawns have spawned.
            gameResultQueue.AddResultListener<UnitSpawned>(OnUnitSpawned);
            gameResultQueue.AddResultListener<HeroSpawned>(OnHeroSpawned);
            gameResultQueue.AddResultListener<BuildingSpawned>(OnBuildingSpawned);
            // GameResumed takes no onFinished, and the resumed pieces get a null finish.
            gameResultQueue.AddResultListener<GameResumed>(OnGameResumed);
        }

        /// <summary>
        /// Releases the visuals of every piece left on the board.
        /// </summary>
        private void OnGameTerminated()
        {
            var gameResultQueue = gameService.Reference.GameResultQueue;
            gameResultQueue.RemoveResultListener<UnitSpawned>(OnUnitSpawned);
            gameResultQueue.RemoveResultListener<HeroSpawned>(OnHeroSpawned);
            gameResultQueue.RemoveResultListener<BuildingSpawned>(OnBuildingSpawned);
            gameResultQueue.RemoveResultListener<GameResumed>(OnGameResumed);

            // The keys are copied first because ReleaseVisuals removes entries, and changing a
            // Dictionary while enumerating its keys throws InvalidOperationException.
            foreach (var unit in unitVisuals.Keys.ToArray()) ReleaseUnitVisuals(unit);
            foreach (var hero in heroVisuals.Keys.ToArray()) ReleaseHeroVisual(hero);
            foreach (var building in buildingVisuals.Keys.ToArray()) ReleaseBuildingBisuals(building);
        }

        /// <summary>
        /// A resumed match's pieces stand on the board already, with no spawn result to draw them.
        /// </summary>
        private void OnGameResumed(GameResumed gameResult)
        {
            var board = gameService.Reference.GameBoard;
            for (var i = 0; i < board.Count; i++)
            {
                var tile = board[i];
                // A tile can hold a unit, a hero and a building together; each is checked on its
                // own. A piece that already has visuals gets the stored ones and OnSpawn again.
                if (tile.Unit != null) GetUnitVisuals(tile.Unit).OnSpawn(GetPosition(tile), GetRotation(tile.Unit), null);
                if (tile.Hero != null) GetHeroVisuals(tile.Hero).OnSpawn(GetPosition(tile), GetRotation(tile.Hero), null);
                if (tile.Building != null) GetBuildingVisuals(tile.Building).OnSpawn(GetPosition(tile), GetRotation(tile.Building), null);
            }
        }

        private void OnUnitSpawned(UnitSpawned gameResult, Action onFinished)
        {
            // GetUnitVisuals makes the visuals on the first spawn of this unit and returns the
            // stored ones after.
            GetUnitVisuals(gameResult.Unit).OnSpawn(GetPosition(gameResult.Tile), GetRotation(gameResult.Unit), onFinished);
        }

        private void OnHeroSpawned(HeroSpawned gameResult, Action onFinished)
        {
            GetHeroVisuals(gameResult.Hero).OnSpawn(GetPosition(gameResult.Tile), GetRotation(gameResult.Hero), onFinished);
        }

        private void OnBuildingSpawned(BuildingSpawned gameResult, Action onFinished)
        {
            GetBuildingVisuals(gameResult.Building).OnSpawn(GetPosition(gameResult.Tile), GetRotation(gameResult.Building), onFinished);
        }

        private Vector3 GetPosition(Tile tile)
        {
            return grid.Reference.CoordinatesToWorldPosition(tile.Coordinates);
        }

        /// <summary>
        /// The local player's pieces face 0 degrees and the opponent's 180.
        /// </summary>
        private Quaternion GetRotation(TileObject tileObject)
        {
            // The comparison is with the local player only, so every other controller, the
            // opponent or any other, gets 180 degrees.
            return Quaternion.Euler(0f, tileObject.Controller == gameService.Reference.LocalPlayer ? 0f : 180f, 0f);
        }

        /// <summary>
        /// Made from the prefab under this object and created, not yet initialized.
        /// </summary>
        private T CreateVisuals<T>(GameObject prefab) where T : Component, IDataVisualizer
        {
            // The prefab must carry a T component; Create runs once here, while Initialize runs
            // each time the visuals are given an item.
            var visuals = Instantiate(prefab, transform).GetComponent<T>();
            visuals.Create();
            return visuals;
        }

        /// <summary>
        /// Stored before it is initialized, since its tasks look it up again while initializing.
        /// </summary>
        private V GetVisuals<K, V>(Dictionary<K, V> visualsByItem, K item, GameObject prefab) where V : DataVisualizer<K>
        {
            V visuals;
            // A later request for the same item returns the stored visuals without initializing
            // them again.
            if (!visualsByItem.TryGetValue(item, out visuals))
            {
                visuals = CreateVisuals<V>(prefab);
                visualsByItem[item] = visuals;
                visuals.Initialize(item);
            }
            return visuals;
        }

        private void ReleaseVisuals<K, V>(Dictionary<K, V> visualsByItem, K item) where V : DataVisualizer<K>
        {
            V visuals;
            // An item with no visuals is ignored, so releasing the same item twice does nothing
            // the second time.
            if (visualsByItem.TryGetValue(item, out visuals))
            {
                visualsByItem.Remove(item);
                // Reset runs before Destroy so the visuals drop their queue listeners and clear
                // their pawns while still intact; Unity destroys the object at the end of the
                // frame.
                visuals.Reset();
                Destroy(visuals.gameObject);
            }
        }

        /// <summary>
        /// A tile's visuals are made at the tile's place on the grid.
        /// </summary>
        public TileVisuals GetTileVisuals(Tile tile)
        {
            TileVisuals visuals;
            if (!tileVisuals.TryGetValue(tile, out visuals))
            {
                visuals = CreateVisuals<TileVisuals>(tileVisualsPrefab);
                // Pieces are placed by their own OnSpawn, but tile visuals are placed here, before
                // Initialize runs.
                visuals.transform.position = GetPosition(tile);
                tileVisuals[tile] = visuals;
                visuals.Initialize(tile);
            }
            return visuals;
        }

        public void ReleaseAllTileVisuals()
        {
            // The keys are copied for the same reason as on termination, since ReleaseVisuals
            // removes each tile as it goes.
            foreach (var tile in tileVisuals.Keys.ToArray()) ReleaseVisuals(tileVisuals, tile);
        }

        public UnitVisuals GetUnitVisuals(Unit unit)
        {
            return GetVisuals(unitVisuals, unit, unitVisualsPrefab);
        }

        public bool ExistsUnitVisuals(Unit unit)
        {
            return unitVisuals.ContainsKey(unit);
        }

        public void ReleaseUnitVisuals(Unit unit)
        {
            ReleaseVisuals(unitVisuals, unit);
        }

        public HeroVisuals GetHeroVisuals(Hero hero)
        {
            return GetVisuals(heroVisuals, hero, heroVisualsPrefab);
        }

        public bool ExistsHeroVisuals(Hero hero)
        {
            return heroVisuals.ContainsKey(hero);
        }

        public void ReleaseHeroVisual(Hero hero)
        {
            ReleaseVisuals(heroVisuals, hero);
        }

        public BuildingVisuals GetBuildingVisuals(Building building)
        {
            return GetVisuals(buildingVisuals, building, buildingVisualsPrefab);
        }

        public void ReleaseBuildingBisuals(Building building)
        {
            ReleaseVisuals(buildingVisuals, building);
        }

        /// <summary>
        /// Each player's base visuals register themselves here.
        /// </summary>
        public void SetBaseVisuals(BaseVisuals visuals, PlayerType playerType)
        {
            // Keyed by side, so a second registration for the same side replaces the first.
            baseVisuals[playerType] = visuals;
        }

        public BaseVisuals GetBaseVisuals(Base playerBase)
        {
            // The base's controller picks the side; a side whose visuals never registered throws
            // KeyNotFoundException.
            return baseVisuals[playerBase.Controller.GetPlayerType()];
        }

        public TargetVisuals GetTargetVisuals()
        {
            return targetVisuals;
        }

        /// <summary>
        /// A pooled card visuals showing the card at the size, active and still under this object
        /// until the caller places it.
        /// </summary>
        public CardVisuals GetCardVisuals(IVisualizableAsCard card, CardVisuals.Size size)
        {
            // A reused visuals was reset and deactivated when released, so it is reactivated and
            // given the new card here; either way the size is set after Initialize and before
            // Display.
            var visuals = pooledCardVisuals.Count > 0 ? pooledCardVisuals.Pop() : CreateVisuals<CardVisuals>(cardVisualsPrefab);
            activeCardVisuals.Add(visuals);
            visuals.gameObject.SetActive(true);
            visuals.Initialize(card);
            visuals.SetGraphicsSize(size);
            visuals.Display();
            return visuals;
        }

        /// <summary>
        /// The same card visuals for a card every time, until they are released.
        /// </summary>
        public CardVisuals GetPersistentCardVisuals(Card card, CardVisuals.Size size = CardVisuals.Size.Small)
        {
            CardVisuals visuals;
            if (!persistentCardVisuals.TryGetValue(card, out visuals))
            {
                // The size counts only when the visuals are first made: asking for a card first at
                // Small and later at another size returns the Small visuals.
                visuals = GetCardVisuals(card, size);
                persistentCardVisuals[card] = visuals;
            }
            return visuals;
        }

        /// <summary>
        /// Back to the pool; visuals not handed out are left alone, so releasing twice is harmless.
        /// </summary>
        public void ReleaseCardVisuals(CardVisuals visuals)
        {
            // List.Remove returns false when the visuals are not in the active list, which covers
            // pooled ones and ones never handed out.
            if (!activeCardVisuals.Remove(visuals))
            {
                return;
            }
            // The map is keyed by card, so its entries are searched by value; the matches are
            // copied before removal because the dictionary cannot change during the query.
            foreach (var card in persistentCardVisuals.Where(pair => pair.Value == visuals).Select(pair => pair.Key).ToArray())
            {
                persistentCardVisuals.Remove(card);
            }
            visuals.Reset();
            // Passing false keeps the local position, rotation and scale while the visuals go back
            // under this object.
            visuals.transform.SetParent(transform, false);
            visuals.gameObject.SetActive(false);
            pooledCardVisuals.Push(visuals);
        }

        public void ReleaseAllCardVisuals()
        {
            // The list is copied because each release removes from it; persistent visuals are
            // active too, so this also empties persistentCardVisuals.
            foreach (var visuals in activeCardVisuals.ToArray()) ReleaseCardVisuals(visuals);
        }
    }
}
