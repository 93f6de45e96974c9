/*
 * Dropdown entries for the collection screen: each carries a key, and the two serializable
 * subclasses add a Kingdom to filter by or a CardElement to sort by.
 */
using System;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Collection
{
    public class CollectionOption : TMPro.TMP_Dropdown.OptionData
    {
        public string key;
    }

    [Serializable]
    public class FilterOption : CollectionOption
    {
        public Kingdom filter;
    }

    [Serializable]
    public class SortingOption : CollectionOption
    {
        public CardElement sortBy;
    }
}
