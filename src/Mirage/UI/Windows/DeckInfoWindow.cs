/*
 * Shows a deck's mana curve. It counts the deck's cards per mana cost from 0 to 9 and scales each
 * count against the largest one, using at least 3. The layout group then builds one bar per cost
 * from that data. Show calls Display before Open, and Display uses the collections made in
 * OnWindowInitialized.
 */
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.UI.Visualizers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows
{
	/// <summary>
	/// DeckInfoWindow shows the contents of a deck in easier to display containers.
	/// </summary>
	public class DeckInfoWindow : Window, IOnWindowInitialized
	{
		[SerializeField]
		private LayoutGroup manaLayoutGroup;
		[SerializeField]
		private Text titleText;
		[SerializeField]
		private GameObject manaBarPrefab;

		/// <summary>
		/// Lowest divisor for bar heights, so small counts do not fill the graph: if the largest
		/// count is 2, a bar of 2 gets 2 / 3, about 0.67.
		/// </summary>
		private const float MIN_GRAPH_SIZE = 3;
		
		private ServiceReference<ICardConfigManager> cardConfigManager = new ServiceReference<ICardConfigManager>();
		
		private Dictionary<int, int> manaCardAmountDictionary;
		private List<ManaBarVisualizer.Data> manaBarData;

		public static void Show(DeckTemplate deckTemplate)
		{
			ServiceReference<IWindowService> windowManager = default;
			var window = windowManager.Reference.GetWindow<DeckInfoWindow>();
			window.Display(deckTemplate);
			window.Open();
		}
		
		public void OnWindowInitialized(Window window)
		{
			manaCardAmountDictionary = new Dictionary<int, int>();
			
			manaBarData = new List<ManaBarVisualizer.Data>();
		}

		private void UpdateCardAmountDictionary(DeckTemplate deckTemplate)
		{
			manaCardAmountDictionary.Clear();
			
			// Costs 0 to 9 all start at zero, so every cost gets a bar even when no card has it.
			for (int i = 0; i < 10; i++)
			{
				manaCardAmountDictionary.Add(i, 0);
			}

			for (int i = 0; i < deckTemplate.CardIds.Count; i++)
			{
				var t = cardConfigManager.Reference.GetCardTemplate(deckTemplate.CardIds[i], 1);
				manaCardAmountDictionary[t.ManaCost]++;
			}
		}

		private void UpdateManaBarSizes()
		{
			manaBarData.Clear();
			
			// Largest count over all costs; it is then raised to at least MIN_GRAPH_SIZE.
			float max = manaCardAmountDictionary.Aggregate((l, r) => l.Value > r.Value ? l : r).Value;
			max = Mathf.Max(max, MIN_GRAPH_SIZE);
			
			foreach (var pair in manaCardAmountDictionary)
			{
				manaBarData.Add(new ManaBarVisualizer.Data(pair.Key, pair.Value, pair.Value / max));
			}
		}

		public void Display(DeckTemplate deckTemplate)
		{
			// The title shows at most the first 8 characters of the deck name.
			titleText.text = deckTemplate.Name.Substring(0, Mathf.Min(8, deckTemplate.Name.Length));
			
			UpdateCardAmountDictionary(deckTemplate);
			
			UpdateManaBarSizes();
			manaLayoutGroup.Populate<ManaBarVisualizer.Data, ManaBarVisualizer>(manaBarData, manaBarPrefab, null, true);
		}
	}
}
