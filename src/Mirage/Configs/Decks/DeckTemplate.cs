/*
 * Describes a deck as an id, a name, a kingdom and a list of card ids. DeckTemplateReference holds
 * a JSON TextAsset set in the inspector and converts implicitly to a DeckTemplate parsed from that
 * asset.
 */
using System;
using System.Collections.Generic;
using Pelsara.Framework.External;
using UnityEngine;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.UI.DeckVisualization;
using Pelsara.Framework.Enums;

namespace Pelsara.Mirage.Configs.Decks
{
	public class DeckTemplate
	{
		private string deckId;
		public string DeckId
		{
			get { return deckId; }
			set { deckId = value; }
		}

		/// <summary>
		/// A GUID without dashes has 32 hex digits; the first 20 give each new deck its own default
		/// name.
		/// </summary>
		private string name = Guid.NewGuid().ToString().Replace("-", "").Substring(0, 20);
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		private Kingdom kingdom;
		public Kingdom Kingdom
		{
			get { return kingdom; }
			set { kingdom = value; }
		}

		private List<string> cardIds = new List<string>();
		public List<string> CardIds { get { return cardIds; } }

		public int Count { get { return cardIds.Count; } }

		public void AddCard(string cardId)
		{
			cardIds.Add(cardId);
		}

		public void RemoveCard(string cardId)
		{
			// Removes only the first matching id, since AddCard allows the same id more than once.
			cardIds.Remove(cardId);
		}
	}

	[Serializable]
	public class DeckTemplateReference
	{
		[SerializeField]
		private TextAsset asset;

		private DeckTemplate deckTemplateInstance;
		private DeckTemplate deckTemplate
		{
			get
			{
				// Parses the asset text again on every access into the same instance, and gives
				// null when parsing reports failure.
				if (!JsonWrapperExt.FromJson(asset.text, ref deckTemplateInstance))
					return null;
				return deckTemplateInstance;
			}
		}

		public static implicit operator DeckTemplate(DeckTemplateReference reference)
		{
			return reference.deckTemplate;
		}
	}
}
