/*
 * Holds card data for each level: CardLevel pairs an Ability with a mana cost modifier, and
 * Ability keeps a trigger type and a JSON modifier config. Ability builds its description text
 * only when first read, from a localization key made of the card id and level, fills it from the
 * modifier config and colors it. A language change clears the cached text so the next read
 * rebuilds it in the new language.
 */
using Obbetro;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using UnityEngine;
using Pelsara.Mirage.Configs.AbilityTriggers;
using Pelsara.Mirage.Utilities;

namespace Pelsara.Mirage.Configs.Cards
{
	public class Ability
	{
		private AbilityTriggerType triggerType;
		public AbilityTriggerType TriggerType { get { return triggerType; } }

		private string description;
		public string Description
		{
			// Null means the text is not built yet or a language change has invalidated it.
			get { if (description == null) description = ParseDescription(); return description; }
		}

		private JSONObject modifierConfig;
		public JSONObject ModifierConfig { get { return modifierConfig; } }

		private string cardId;
		private int level;

		private ServiceReference<ILocalizationService> localization = default(ServiceReference<ILocalizationService>);

		public Ability(string cardId, int level, AbilityTriggerType triggerType, JSONObject modifierConfig)
		{
			this.cardId = cardId;
			this.level = level;
			this.triggerType = triggerType;
			this.modifierConfig = modifierConfig;
		}

		private string ParseDescription()
		{
			// Subscribes again on each rebuild; OnLanguageChanged unsubscribes itself, so each
			// build leaves one pending handler.
			localization.Reference.OnLanguageChangeEvent += OnLanguageChanged;

			string descriptionString =
				localization.Reference.GetString(string.Format("{0}-text-level-{1}", cardId, level).ToUpper());

			// This marker means the level has no ability text; the empty result is cached like any
			// other.
			if (descriptionString == "{no-ability}")
				return "";

			descriptionString = JSONStringFormatter.Format(descriptionString, modifierConfig);

			Color unitInfoColor = Color.white;
			return descriptionString.ColorDigits(unitInfoColor).ColorBetweeenCharacters(unitInfoColor, '*');
		}

		private void OnLanguageChanged(ILocalizationService localization)
		{
			localization.OnLanguageChangeEvent -= OnLanguageChanged;
			description = null;
		}
	}

	public abstract class CardLevel
	{
		private Ability ability;
		public Ability Ability { get { return ability; } }

		private int manaCostModifier;
		public int ManaCostModifier { get { return manaCostModifier; } }

		public CardLevel(Ability ability, int manaCostModifier = 0)
		{
			this.ability = ability;
			this.manaCostModifier = manaCostModifier;
		}
	}
}
