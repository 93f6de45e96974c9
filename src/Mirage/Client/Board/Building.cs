/*
 * Models a building on the board whose card-facing data all reads through a building card template
 * looked up by template id, with ability and mana cost chosen by the building's level. The
 * constructor registers a listener for BuildingSpawned results that IsTileObjectMe accepts, so the
 * last known tile follows where this building spawned.
 */
using Pelsara.Framework.Core;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.UI.CardVisualization;
using Pelsara.Mirage.UI.Visualizers;

namespace Pelsara.Mirage.Client.Board
{
    public class Building : TileObject<Building>, IVisualizableAsBuildingCard
    {
        private int level;
        private Configs.Cards.BuildingCardTemplate cardTemplate;
        
        public override TileObjectType Type { get { return TileObjectType.Building; } }
        public string CardName { get { return cardTemplate.CardName; } }
        public int Level { get { return level; } }
        public string CardId { get { return cardTemplate.Id; } }
        public bool IsGenerated { get { return cardTemplate.IsGenerated; } }
        public string LocalizationKey { get { return cardTemplate.LocalizationKey; } }
        public CardVisualsDataItem Visuals { get { return cardTemplate.Visuals; } }
        public Configs.Cards.CardType CardType { get { return cardTemplate.CardType; } }
        public Configs.Cards.Rarity Rarity { get { return cardTemplate.Rarity; } }
        public Configs.Decks.Kingdom Kingdom { get { return cardTemplate.Kingdom; } }
        /// <summary>
        /// Ability and mana cost are fetched from the template on every access, using the current
        /// level.
        /// </summary>
        public Configs.Cards.Ability Ability { get { return cardTemplate.GetAbility(level); } }
        public int ManaCost { get { return cardTemplate.GetManaCost(level); } }
        
        public Building(string id, string templateId, int level, Player controller, Tile tile, int strength = -1, Configs.StatusEffect statusEffect = Configs.StatusEffect.None) : base(id, templateId, tile)
        {
            // The template must be a BuildingCardTemplate, because every template-backed property
            // and the default strength read through it.
            cardTemplate = ServiceLocator.Service<ICardConfigManager>.Instance.GetCardTemplate(templateId) as Configs.Cards.BuildingCardTemplate;

            gameService.Reference.GameResultQueue.AddResultListener<BuildingSpawned>(OnBuildingSpawned, IsTileObjectMe);

            this.level = level;
            this.controller = controller;
            // Any negative strength, including the default -1, means the template's strength for
            // this level is used; 0 or more is kept as given, e.g. 5 stays 5.
            this.strength = strength < 0 ? cardTemplate.GetStrength(level) : strength;
            this.statusEffect = statusEffect;
            // lastTile starts as the constructor's tile until a matching BuildingSpawned result
            // replaces it.
            this.lastTile = tile;
        }
        
        private void OnBuildingSpawned(BuildingSpawned gameResult)
        {
            lastTile = gameResult.Tile;
        }
    }
}
