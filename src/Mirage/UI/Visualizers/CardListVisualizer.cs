/*
 * Summarizes a list of card rewards. It looks up each card's rarity through the card config
 * manager and counts cards per rarity. It writes one localized line per rarity into the text field
 * and instantiates the single preview prefab configured for the highest rarity found. Reset
 * destroys everything under visualsParent and unloads all rarity prefabs.
 */
using TMPro;
using UnityEngine;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Framework.ResourceAssets.Types;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.Configs.Cards;
using System.Collections.Generic;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.Configs;

namespace Pelsara.Mirage.UI.Visualizers
{
	/// <summary>
	/// Pairs a rarity with its preview prefab; the first entry matching the highest rarity is used.
	/// </summary>
	[System.Serializable]
	public class VisualsPerRarity
	{
		public Rarity rarity;
		public ResourceGameObject singlePrefab;
	}

	public class CardListVisualizer : DataVisualizer<List<CardReward>>
	{
		private ServiceReference<ICardConfigManager> cardService = new ServiceReference<ICardConfigManager>();
		private ServiceReference<ILocalizationService> localization = new ServiceReference<ILocalizationService>();

		/// <summary>
		/// Localized format that receives the count as {0} and the localized rarity name as {1}.
		/// </summary>
		[SerializeField]
		private string rarityTemplateKey = "rarities-format";

		[SerializeField]
		private VisualsPerRarity[] visualsPerRarity;

		[SerializeField]
		private TextMeshProUGUI rewardText;

		[SerializeField]
		private Transform visualsParent;

		protected override void OnDisplay()
		{

			gameObject.SetActive(true);
			Dictionary<Rarity, int> raritiesCount = new Dictionary<Rarity, int>();

			// Starting at Common means an empty list still shows the Common prefab; comparison
			// follows enum order.
			var highestRarity = Rarity.Common;
			int count = 0;

			rewardText.text = "";

			for (int i = 0; i < Item.Count; i++)
			{
				CardReward rewardCard = Item[i];
				CardTemplate card = cardService.Reference.GetCardTemplate(rewardCard.TemplateId);

				if(!raritiesCount.ContainsKey(card.Rarity)) {
					raritiesCount.Add(card.Rarity, 0);
				}

				raritiesCount[card.Rarity]++;

				count++;

				if (card.Rarity > highestRarity)
				{
					highestRarity = card.Rarity;
				}
			}

			// Lines follow the dictionary's enumeration order, which is not sorted by rarity.
			foreach(KeyValuePair<Rarity, int> kvp in raritiesCount) {
				// Adds a newline only between lines, never before the first one.
				if(!string.IsNullOrEmpty(rewardText.text)) {
						rewardText.text += "\n";
				}
				// Key is the enum name lowercased, so a value named Rare looks up "rarity-rare".
				string rarityName = localization.Reference.GetString("rarity-"+kvp.Key.ToString().ToLower());
				string rarityLine = localization.Reference.GetString(rarityTemplateKey);
				rewardText.text += string.Format(rarityLine, kvp.Value, rarityName);
			}

			for (int i = 0; i < this.visualsPerRarity.Length; i++)
			{
				if (this.visualsPerRarity[i].rarity == highestRarity)
				{
					// Loads with this visualizer as owner, matching the Unload(this) calls in
					// OnReset.
					var card = Instantiate(this.visualsPerRarity[i].singlePrefab.Get<GameObject>(this)).transform;
					card.SetParent(visualsParent, false);
					break;
				}
			}
		}

		protected override void OnReset()
		{
			// Iterates backwards over the children, destroying each one.
			for (int c = visualsParent.childCount - 1; c >= 0; c--)
			{
				Destroy(visualsParent.GetChild(c).gameObject);
			}

			for (int i = 0; i < visualsPerRarity.Length; i++) {
				visualsPerRarity[i].singlePrefab.Unload(this);
			}
		}
	}
}
