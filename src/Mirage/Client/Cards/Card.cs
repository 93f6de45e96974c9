/*
 * A client-side model of a card in play, holding an id, an owner, a level and a card template. It
 * answers cost, ability and display data by reading the template, using the card's level where
 * values vary. CreateInstance resolves the owner and template from ids and builds the subclass
 * that matches the template's card type. Playability and targeting questions go to the game
 * service's current options, while a highlight flag is kept locally.
 */
namespace Pelsara.Mirage.Client.Cards
{
    using Pelsara.Framework.Core.ServiceLocator;
    using Pelsara.Mirage.Client.Board;
    using Pelsara.Mirage.Configs.Cards;
    using Pelsara.Mirage.Configs.Decks;
    using Pelsara.Mirage.UI.CardVisualization;
    using Pelsara.Mirage.UI.Visualizers;

    public abstract class Card : ClientModel<Card>, ITriggerable, IVisualizableAsCard
    {
        /// <summary>
        /// Set once at construction. The per-level getters here and in subclasses read it, so it
        /// decides mana cost, ability and stats.
        /// </summary>
        protected int level;
        protected Player owner;
        private CardTemplate cardTemplate;

        protected ServiceReference<ICardConfigManager> cardConfigManager;
        private ServiceReference<IGameService> gameService;

        /// <summary>
        /// Changed only through SetHighlightActive and read only through IsHighlightActive. Nothing
        /// else in this class touches it.
        /// </summary>
        private bool isHighlightActive;

        public abstract CardType CardType { get; }

        public int Level
        {
            get
            {
                return this.level;
            }
        }

        public Player Owner
        {
            get
            {
                return this.owner;
            }
        }


        public string CardId
        {
            get
            {
                // This is the same value as TemplateID: both read the template's Id, not the model
                // id passed to the constructor.
                return this.cardTemplate.Id;
            }
        }

        public bool IsGenerated
        {
            get
            {
                return this.cardTemplate.IsGenerated;
            }
        }

        public string LocalizationKey
        {
            get
            {
                return this.cardTemplate.LocalizationKey;
            }
        }

        public CardVisualsDataItem Visuals
        {
            get
            {
                return this.cardTemplate.Visuals;
            }
        }

        public string TemplateID
        {
            get
            {
                return this.cardTemplate.Id;
            }
        }

        public string CardName {
            get { return this.cardTemplate.CardName; }
        }

        public int ManaCost
        {
            get
            {
                return this.cardTemplate.GetManaCost(this.level);
            }
        }

        public Rarity Rarity
        {
            get
            {
                return this.cardTemplate.Rarity;
            }
        }

        public Kingdom Kingdom { 
            get { return this.cardTemplate.Kingdom; }
        }

        public Ability Ability
        {
            get
            {
                return this.cardTemplate.GetAbility(this.level);
            }
        }

        public Card(string id, CardTemplate cardTemplate, Player owner, int level) : base (id)
        {
            this.cardTemplate = cardTemplate;
            this.level = level;
            this.owner = owner;
        }

        public static Card CreateInstance(string id, string templateId, string ownerId, int level)
        {
            Player owner = ClientModel<Player>.FromId(ownerId);
            // The template is fetched with a fixed second argument of 1 rather than the requested
            // level. The level reaches the card through the constructor and is applied later by
            // the per-level getters.
            CardTemplate template = Service<ICardConfigManager>.Instance.GetCardTemplate(templateId, 1);
                
            switch (template.CardType)
            {
                case CardType.Unit:
                    return new UnitCard(id, template as UnitCardTemplate, owner, level);
                case CardType.Hero:
                    return new HeroCard(id, template as HeroCardTemplate, owner, level);
                case CardType.Spell:
                    return new SpellCard(id, template as SpellCardTemplate, owner, level);
                case CardType.Building:
                    return new BuildingCard(id, template as BuildingCardTemplate, owner, level);
            }

            // A card type with no case above produces null, so callers must handle a null result.
            return null;
        }

        public bool NeedsTarget()
        {
            PlayOptions options = this.gameService.Reference.Options.GetPlayOptions(this);
            // Having no options for this card counts as needing a target. Otherwise a target is
            // needed only when the options list at least one; for example, a Targets.Count of 0
            // gives false.
            return (options == null || options.Targets.Count > 0);
        }

        public bool CanBePlayedAt(Tile target)
        {
            return gameService.Reference.Options.CanPlayCardAt(this, target);
        }

        public Ability GetAbility(int level)
        {
            return this.cardTemplate.GetAbility(level);
        }

        public void SetHighlightActive (bool activate)
        {
            this.isHighlightActive = activate;
        }

        public bool IsHighlightActive ()
        {
            return this.isHighlightActive;
        }

        public bool IsCardPlayable ()
        {
            // Without current options nothing is playable, so this returns false instead of
            // querying them.
            if (gameService.Reference.Options == null)
            {
                return false;
            }
            return gameService.Reference.Options.CanPlayCard(this);
        }
    }
}
