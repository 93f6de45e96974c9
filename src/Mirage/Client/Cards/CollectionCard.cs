/*
 * Collection entry that pairs a card template with a level and experience. Most getters forward to
 * the template, with mana cost and ability read at the current level. The experience target comes
 * from the general config, looked up by rarity and level, so raising Level changes both cost and
 * target.
 */
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Configs.General;
using Pelsara.Mirage.UI.CardVisualization;
using Pelsara.Mirage.UI.Visualizers;

namespace Pelsara.Mirage.Client.Cards
{
	public class CollectionCard : ICollectionCard, IVisualizableAsCard, ICardName, ILocalizationKey, ICardKingdom
	{
		private CardTemplate cardTemplate;

		public CardTemplate CardTemplate
		{
			get { return cardTemplate; }
		}

		public string CardName
		{
			get { return cardTemplate.CardName; }
		}

		/// <summary>
		/// Id and CardId both return the template id.
		/// </summary>
		public string Id
		{
			get { return cardTemplate.Id; }
		}

		public string CardId
		{
			get { return cardTemplate.Id; }
		}

		public bool IsGenerated
		{
			get { return cardTemplate.IsGenerated; }
		}

		public string LocalizationKey
		{
			get { return cardTemplate.LocalizationKey; }
		}

		public int ManaCost
		{
			get { return cardTemplate.GetManaCost(level); }
		}

		public Rarity Rarity
		{
			get { return cardTemplate.Rarity; }
		}

		public Ability Ability
		{
			get { return cardTemplate.GetAbility(level); }
		}

		public CardVisualsDataItem Visuals
		{
			get { return cardTemplate.Visuals; }
		}

		public Kingdom Kingdom
		{
			get { return cardTemplate.Kingdom; }
		}

		public CardType CardType
		{
			get { return cardTemplate.CardType; }
		}

		protected int level = 1;
		public int Level
		{
			get { return level; }
			set { level = value; }
		}

		/// <summary>
		/// Starts at -1 until it is set, so ExperienceProgress reads negative before any experience
		/// is assigned.
		/// </summary>
		private int currentExperience = -1;
		public int CurrentExperience
		{
			get { return currentExperience; }
			set { currentExperience = value; }
		}

		public int TargetExperience
		{
			get { return GeneralConfig.GetTargetExperience(cardTemplate.Rarity, level); }
		}

		/// <summary>
		/// Uses float division: 50 of a 200 target gives 0.25, and a zero target gives infinity or
		/// NaN instead of throwing.
		/// </summary>
		public float ExperienceProgress
		{
			get { return (float)currentExperience / TargetExperience; }
		}

		public CollectionCard(CardTemplate cardTemplate, int level)
		{
			this.level = level;
			this.cardTemplate = cardTemplate;
		}
	}
}
