/*
 * Sorts and filters card lists in place and returns the same list so calls can be chained. Both
 * Sort overloads use one comparer. It walks the requested CardElement keys in order, moves to the
 * next key only on a tie, and finally breaks ties by CardName.
 */
using System;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Windows.Collection;
using Pelsara.Mirage.Configs.Cards;
using System.Collections.Generic;
using Pelsara.Mirage.Client.Cards;

namespace Pelsara.Mirage.Gameplay {
	public static class CardExtensions {

		public static List<CardTemplate> Sort(this List<CardTemplate> list, params CardElement[] sortedOn) {
			list.Sort((c1, c2) => CompareCardTemplates(sortedOn, c1, c2));
			return list;
		}

		public static List<CollectionCard> Sort(this List<CollectionCard> list, params CardElement[] sortedOn) {
			list.Sort((c1, c2) => CompareCardTemplates(sortedOn, c1, c2));
			return list;
		}

		/// <summary>
		/// A null filter array returns the list untouched. Otherwise the filters run one after
		/// another, and each removes every card its Remove returns true for.
		/// </summary>
		public static List<CardTemplate> Filter(this List<CardTemplate> list, params Filter[] filters) {
			if (filters == null)
				return list;

			for (int i = 0; i < filters.Length; i++) {
				list.RemoveAll(c => {
					return filters[i].Remove(c);
				});
			}

			return list;
		}

		private static int CompareCardTemplates(CardElement[] sortedOn, IVisualizableAsCard c1, IVisualizableAsCard c2) {
			ILocalizationService loc = Service<ILocalizationService>.Instance;
			for (int i = 0; i < sortedOn.Length; i++) {
				int compVal = 0;
				switch (sortedOn[i]) {
					case CardElement.Type:
						// Groups cards by the name of their runtime class.
						compVal = c1.GetType().Name.CompareTo(c2.GetType().Name);
						break;
					case CardElement.Name:
						// Compares the localized names, looked up with the upper-cased key
						// "<LocalizationKey>-name".
						string name1 = loc.GetString(string.Format("{0}-name", c1.LocalizationKey).ToUpper());
						string name2 = loc.GetString(string.Format("{0}-name", c2.LocalizationKey).ToUpper());
						compVal = name1.CompareTo(name2);
						break;
					case CardElement.Cost:
						compVal = c1.ManaCost.CompareTo(c2.ManaCost);
						break;
					case CardElement.Speed:
						IVisualizableAsUnitCard uc1 = c1 as IVisualizableAsUnitCard;
						IVisualizableAsUnitCard uc2 = c2 as IVisualizableAsUnitCard;

						int speed1 = uc1 != null ? uc1.Movement : -1;
						int speed2 = uc2 != null ? uc2.Movement : -1;
						// Sorts by speed, highest first. For example, movements 2 and 1 give
						// 1.CompareTo(2) = -1, so the faster card comes first. Non-unit cards
						// count as -1, so they fall after units.
						compVal = speed2.CompareTo(speed1);
						break;
					case CardElement.Power:
						IVisualizableAsBuildingCard bc1 = c1 as IVisualizableAsBuildingCard;
						IVisualizableAsBuildingCard bc2 = c2 as IVisualizableAsBuildingCard;

						int strength1 = bc1 != null ? bc1.Strength : -1;
						int strength2 = bc2 != null ? bc2.Strength : -1;

						// Sorts by power, highest first, using building Strength. Non-building
						// cards count as -1 and sort last.
						compVal = strength2.CompareTo(strength1);
						break;
					case CardElement.Level:
						// Sorts by level, lowest first.
						compVal = c1.Level.CompareTo(c2.Level);
						break;
				}

				if (compVal != 0) {
					return compVal;
                }
			}
			return c1.CardName.CompareTo(c2.CardName);
		}
	}
}
