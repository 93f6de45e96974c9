/*
 * Gives static, typed access to general settings sent by the server as a string map. Initialize
 * stores that map once, and each getter builds its key, often from a lowercased rarity name and a
 * level, then parses the value. A missing key logs and returns the default, while an int that
 * fails to parse returns the default without logging. Any read before Initialize sees the empty
 * starting map and so gets defaults.
 */
using System.Collections.Generic;
using Pelsara.Mirage.Multiplayer;
using UnityEngine;
using Pelsara.Mirage.Configs.Cards;

namespace Pelsara.Mirage.Configs.General
{
	public static class GeneralConfig
	{
		/// <summary>
		/// Starts empty; Initialize replaces it with the map from the startup data.
		/// </summary>
		private static Dictionary<string, string> valuePerKey = new Dictionary<string, string>();
		private static bool initialized = false;

		public static int MaxDecks { get { return 9; } }

		public static void Initialize(ServerStartupData startupData)
		{
			// A second call keeps the first map and only warns.
			if (initialized)
			{
				Debug.LogWarning("The config was already initialized.");
				return;
			}
			valuePerKey = startupData.GeneralConfig;
			initialized = true;
		}

		public static int GetTargetExperience(Rarity rarity, int level)
		{
			// Example: Rarity.Epic at level 3 reads "card-exp-required-epic-level-3".
			return GetIntFromConfig(string.Format("card-exp-required-{0}-level-{1}", rarity.ToString().ToLower(), level));
		}

		public static int GetLevelupCost(Rarity rarity, int level)
		{
			return GetIntFromConfig(string.Format("card-currency-required-{0}-level-{1}", rarity.ToString().ToLower(), level));
		}

		public static int GetRarityConversionRate(Rarity rarity) {
			// The setting holds comma-separated rates indexed by the integer value of Rarity.
			var config_rate_string = GetStringFromConfig("card-conversion", null);
			// With no setting or an empty one, the four listed rarities use the built-in rates 1,
			// 2, 5 and 10.
			if (string.IsNullOrEmpty(config_rate_string)) {
				switch (rarity) {
					case Rarity.Common:
						return 1;
					case Rarity.Rare:
						return 2;
					case Rarity.Epic:
						return 5;
					case Rarity.Legendary:
						return 10;
				}
			}
			var allRarityRateValues = config_rate_string.Split(',');
			// Example: "1,3,6,12" with a rarity whose integer value is 1 returns 3; text that is
			// not a number makes int.Parse throw.
			return int.Parse(allRarityRateValues[(int)rarity]);
		}

		public static int GetTimerCountdown() {
			return GetIntFromConfig("match-turn-timeout-speedy");
		}

		public static int GetFuseRatio(Rarity rarity)
		{
			return GetIntFromConfig(string.Format("card-fusion-ratio-{0}", rarity.ToString().ToLower()));
		}

		public static int GetUnlockCost(Rarity rarity)
		{
			return GetIntFromConfig(string.Format("wildcard-required-{0}", rarity.ToString().ToLower()));
		}

		public static int GetDeckSize()
		{
			return GetIntFromConfig("deck-size");
		}

		public static int GetMaxMana()
		{
			return GetIntFromConfig("mana-max");
		}

		public static int GetTrialsEntryCost()
		{
			return GetIntFromConfig("trials-entry-coin-cost");
		}

		public static int GetBaseHP()
		{
			return GetIntFromConfig("base-hp");
		}

		public static int GetDefaultRankedReward()
		{
			return GetIntFromConfig("ranked-play-coin-reward-amount");
		}

		/// <summary>
		/// Returns whether the key exists and parses as a bool; result holds the value, or false
		/// otherwise.
		/// </summary>
		public static bool GetFeedbackActive(out bool result)
		{
			return GetBoolFromConfig("feedback-active", out result);
		}

		public static int GetFeedbackActiveDaysNeeded()
		{
			return GetIntFromConfig("feedback-active-days-needed");
		}

		public static int GetFeedbackCheckPeriodDays()
		{
			return GetIntFromConfig("feedback-check-period-in-days");
		}

		// helper methods

		public static string GetStringFromConfig(string key, string def = null)
		{
			var valueString = "";
			if (!valuePerKey.TryGetValue(key, out valueString))
			{
				Debug.Log("Key " + key + " not found");
				return def;
			}

			return valueString;
		}

		public static int GetIntFromConfig(string key, int def = 0)
		{
			string valueString = "";
			if (!valuePerKey.TryGetValue(key, out valueString))
			{
				Debug.Log("Key " + key + " not found");
				return def;
			}

			int result = 0;
			if (!int.TryParse(valueString, out result))
			{
				// A value that is present but not an integer falls back to def without logging.
				return def;
			}

			return result;
		}

		public static bool GetBoolFromConfig(string key, out bool result)
		{
			result = false;
			string valueString = "";
			if (!valuePerKey.TryGetValue(key, out valueString))
			{
				Debug.Log("Key " + key + " not found");
				return false;
			}

			// bool.TryParse accepts "true" or "false" in any letter case; anything else returns
			// false and leaves result false.
			return bool.TryParse(valueString, out result);
		}
	}
}
