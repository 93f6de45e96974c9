/*
 * Holds card templates by id. They are filled once from server startup data and can be extended at
 * runtime with templates built from JSON. GenerateCardTemplate picks the hero or unit path from
 * cardType. It copies name, rarity, kingdom, unit types and visuals from the template named by
 * originalTemplateId, and takes mana cost, movement, strength and an optional ability from the
 * JSON. GetCardTemplate returns the shared stored instance after setting its Level, so a level
 * seen by one caller changes with the next lookup.
 */
using System.Collections.Generic;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Configs;
using Pelsara.Mirage.Configs.AbilityTriggers;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Multiplayer;
using UnityEngine;

namespace Pelsara.Mirage.Client
{
    public class RemoteCardConfigManager : ICardConfigManager
    {
        /// <summary>
        /// Once this is set, a later Initialize call is ignored with a warning. AddCardTemplate and
        /// GenerateCardTemplate still add templates without checking it.
        /// </summary>
        private bool initialized = false;
        private Dictionary<string, CardTemplate> cardTemplatePerCardID = new Dictionary<string, CardTemplate>();

        public void Initialize(ServerStartupData startupData)
        {
            if (initialized) {
                Debug.LogWarning("The service was already initialized.");
                return;
            }
            for (int i = 0; i < startupData.CardTemplates.Count; i++) {
                // If two startup templates share an id, the later one wins.
                this.cardTemplatePerCardID[startupData.CardTemplates[i].Id] = startupData.CardTemplates[i];
            }
            this.initialized = true;
        }

        private void CheckInitialization()
        {
            if (!this.initialized) {
                Debug.LogWarning("The Card Data Manager wasn't initialized, no data known!");
            }
        }

        public CardTemplate GenerateCardTemplate(global::Obbetro.JSONObject cardTemplateData)
        {
            CardTemplate cardTemplate;
            // The JSON number is cast to int and then to CardType. Every value other than Hero
            // takes the unit path.
            if ((CardType)(int)cardTemplateData["cardType"].n == CardType.Hero) {
                cardTemplate = this.GenerateHeroCardTemplate(cardTemplateData);
            } else {
                cardTemplate = this.GenerateUnitCardTemplate(cardTemplateData);
            }
            this.AddCardTemplate(cardTemplate);
            return cardTemplate;
        }

        private UnitCardTemplate GenerateUnitCardTemplate(global::Obbetro.JSONObject cardTemplateData)
        {
            // The base template is fetched at level 1 and must already be stored, because its id,
            // name, rarity, kingdom, unit types and visuals are copied into the new template.
            UnitCardTemplate originalTemplate = this.GetCardTemplate(cardTemplateData["originalTemplateId"].str, 1) as UnitCardTemplate;
            List<CardLevel> levels = new List<CardLevel>();
            // Builds five levels with the same strength. When an "ability" field exists, each
            // level gets its own Ability with the same type and config, numbered 1 to 5 and tied
            // to the base template's id. Otherwise each level's ability is null.
            for (int i = 0; i < 5; i++) {
                levels.Add(new UnitLevel(cardTemplateData.HasField("ability") ?
                                               new Ability(originalTemplate.Id, i + 1, (AbilityTriggerType)(int)cardTemplateData["ability"]["type"].n, cardTemplateData["ability"]["config"]) : null,
                                           (int)cardTemplateData["strength"].n));
            }
            // The new template takes its id from "templateId" and keeps the base id from
            // "originalTemplateId" as its last argument.
            CardTemplate cardTemplate = new UnitCardTemplate(cardTemplateData["templateId"].str, false, originalTemplate.CardName, originalTemplate.Rarity,
                                                             originalTemplate.Kingdom, originalTemplate.UnitTypes, (int)cardTemplateData["manaCost"].n,
                                                             (int)cardTemplateData["movement"].n, levels, originalTemplate.Visuals,
                                                             cardTemplateData["originalTemplateId"].str);
            return cardTemplate as UnitCardTemplate;
        }

        private HeroCardTemplate GenerateHeroCardTemplate(global::Obbetro.JSONObject cardTemplateData)
        {
            HeroCardTemplate originalTemplate = this.GetCardTemplate(cardTemplateData["originalTemplateId"].str, 1) as HeroCardTemplate;
            List<CardLevel> levels = new List<CardLevel>();
            // Same five-level build as the unit path, using HeroLevel entries.
            for (int i = 0; i < 5; i++) {
                levels.Add(new HeroLevel(cardTemplateData.HasField("ability") ?
                                               new Ability(originalTemplate.Id, i + 1, (AbilityTriggerType)(int)cardTemplateData["ability"]["type"].n, cardTemplateData["ability"]["config"]) : null,
                                           (int)cardTemplateData["strength"].n));
            }
            CardTemplate cardTemplate = new HeroCardTemplate(cardTemplateData["templateId"].str, false, originalTemplate.CardName, originalTemplate.Rarity,
                                                             originalTemplate.Kingdom, originalTemplate.UnitTypes, (int)cardTemplateData["manaCost"].n,
                                                             (int)cardTemplateData["movement"].n, levels, originalTemplate.Visuals,
                                                             cardTemplateData["originalTemplateId"].str);
            return cardTemplate as HeroCardTemplate;
        }

        public void AddCardTemplate(CardTemplate cardTemplate)
        {
            // Writing by index replaces any stored template with the same id, including one loaded
            // from startup data.
            cardTemplatePerCardID[cardTemplate.Id] = cardTemplate;
        }

        public CardTemplate GetCardTemplate(string templateId, int level = 1)
        {
            // A null or empty id, or the empty-GUID string, means no card. These return null
            // before the initialization warning can be logged.
            if (string.IsNullOrEmpty(templateId) || templateId == System.Guid.Empty.ToString()) {
                return null;
            }
            this.CheckInitialization();
            CardTemplate cardTemplate;
            if (!cardTemplatePerCardID.TryGetValue(templateId, out cardTemplate)) {
                return null;
            }
            // The level is written onto the shared instance rather than a copy, so every holder of
            // this template sees the new level.
            cardTemplate.Level = level;
            return cardTemplate;
        }

        public List<CardTemplate> GetAllCardTemplates()
        {
            CheckInitialization();
            List<CardTemplate> cardTemplates = new List<CardTemplate>();
            foreach (CardTemplate cardTemplate in cardTemplatePerCardID.Values) {
                // Only collectible templates are listed, whether they came from startup data or
                // were generated.
                if (cardTemplate.Collectible) {
                    cardTemplates.Add(cardTemplate);
                }
            }
            return cardTemplates;
        }
    }
}
