/*
 * Exposes one popup configuration collection and its named entries as lazily cached static
 * properties, and each entry hands out the InfoPopupData it stores. A caller reads a named
 * property. Its getter first resolves the shared collection through Values, which asks
 * EnumRegistry for it by a fixed string key. It then asks that collection for the single entry by
 * the entry's own key and casts the result to this type. Both lookups are cached in static fields
 * shared by every instance, so registry calls repeat only until a non-null result has been stored,
 * and nothing here clears those caches once they are filled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Pelsara.Framework.Enums;

namespace Pelsara.Mirage.UI.Widgets.Popups
{
	/// <summary>
	/// Each instance is one entry of the collection returned by Values. The static members below
	/// return instances obtained from the registry and never create any themselves.
	/// </summary>
	public class InfoPopupConfigItem : EnumItem
	{
		/// <summary>
		/// Holds the popup settings for this entry. It is marked for Unity serialization, so the
		/// value saved with the entry replaces this default when it is loaded; the default only
		/// matters for an entry with nothing saved.
		/// </summary>
		[SerializeField] private InfoPopupData data = default(InfoPopupData);
		/// <summary>
		/// Read-only view of the serialized settings. There is no setter, so code outside the class
		/// cannot swap an entry's data through this type.
		/// </summary>
		public InfoPopupData Data => data;
		/// <summary>
		/// Lets an item stand wherever InfoPopupData is expected, for example passing
		/// InfoPopupConfigItem.ChallengeSent directly. It reads config.data with no null check, so
		/// converting a null item throws NullReferenceException at the conversion site. A property
		/// below returns null while the registry has nothing for it.
		/// </summary>
		public static implicit operator InfoPopupData(InfoPopupConfigItem config) => config.data;

		// config values

		private static InfoPopupConfig values;
		/// <summary>
		/// Resolves and remembers the collection that every item property below depends on. Only a
		/// non-null result is cached: if the registry returns null, the field stays null and the
		/// next read asks again. If the registry returns an object that is not an InfoPopupConfig,
		/// the cast throws InvalidCastException on every read.
		/// </summary>
		public static InfoPopupConfig Values
		{
			get { if (values == null) { values = (InfoPopupConfig) EnumRegistry.GetEnum("3293700cfdd109445a669260ef98172a"); } return values; }
		}
		
		/// <summary>
		/// Per-entry cache. Each property below has its own field, so the first read of one entry
		/// does not fill any other.
		/// </summary>
		private static InfoPopupConfigItem adFailure;
		public static InfoPopupConfigItem AdFailure
		{
			// The Values != null guard makes this return null instead of throwing while the
			// collection is unavailable. Nothing is stored in that case, so a later read retries.
			// Reading Values here may itself trigger the registry lookup, so whichever item
			// property is touched first also fills the collection cache.
			get { if (adFailure == null && Values != null) { adFailure = (InfoPopupConfigItem) Values.GetEnumItem("646ac41576d98874ebf5de2bbe23aa9c"); } return adFailure; }
		}
		
		private static InfoPopupConfigItem buyConfirmation;
		public static InfoPopupConfigItem BuyConfirmation
		{
			get { if (buyConfirmation == null && Values != null) { buyConfirmation = (InfoPopupConfigItem) Values.GetEnumItem("cbca264b12fd4f74195ad0ce0a62477f"); } return buyConfirmation; }
		}
		
		private static InfoPopupConfigItem challengeCancelled;
		public static InfoPopupConfigItem ChallengeCancelled
		{
			get { if (challengeCancelled == null && Values != null) { challengeCancelled = (InfoPopupConfigItem) Values.GetEnumItem("17522d05c988378428bcaa7e8eff1da2"); } return challengeCancelled; }
		}
		
		private static InfoPopupConfigItem challengeModeSelection;
		public static InfoPopupConfigItem ChallengeModeSelection
		{
			// The string passed to GetEnumItem is what selects the entry. The property and field
			// names play no part in the lookup, so renaming either leaves behaviour unchanged,
			// while changing the string points the property at a different entry or at none.
			get { if (challengeModeSelection == null && Values != null) { challengeModeSelection = (InfoPopupConfigItem) Values.GetEnumItem("099a8107b9133134a97a6a91ee7fd36a"); } return challengeModeSelection; }
		}
		
		private static InfoPopupConfigItem challengeReceivedModeDefault;
		public static InfoPopupConfigItem ChallengeReceivedModeDefault
		{
			get { if (challengeReceivedModeDefault == null && Values != null) { challengeReceivedModeDefault = (InfoPopupConfigItem) Values.GetEnumItem("e8ebe4ea4e4a7514f9054d08c995cc01"); } return challengeReceivedModeDefault; }
		}
		
		private static InfoPopupConfigItem challengeReceivedModeLvl1;
		public static InfoPopupConfigItem ChallengeReceivedModeLvl1
		{
			// If GetEnumItem returns null for this key, that null is not cached, so each read
			// repeats the lookup until a non-null entry comes back.
			get { if (challengeReceivedModeLvl1 == null && Values != null) { challengeReceivedModeLvl1 = (InfoPopupConfigItem) Values.GetEnumItem("4e67822638b9ca44cbf935e985dae16b"); } return challengeReceivedModeLvl1; }
		}
		
		private static InfoPopupConfigItem challengeRejected;
		public static InfoPopupConfigItem ChallengeRejected
		{
			get { if (challengeRejected == null && Values != null) { challengeRejected = (InfoPopupConfigItem) Values.GetEnumItem("30c64ca2b336d9a48863c0edf6113503"); } return challengeRejected; }
		}
		
		private static InfoPopupConfigItem challengeSent;
		public static InfoPopupConfigItem ChallengeSent
		{
			get { if (challengeSent == null && Values != null) { challengeSent = (InfoPopupConfigItem) Values.GetEnumItem("ef465a8103db1ac49960187c9aff8d45"); } return challengeSent; }
		}
		
		private static InfoPopupConfigItem concedeConfirmation;
		public static InfoPopupConfigItem ConcedeConfirmation
		{
			get { if (concedeConfirmation == null && Values != null) { concedeConfirmation = (InfoPopupConfigItem) Values.GetEnumItem("2c0fa041f23d2c04682a497ff76a6b0a"); } return concedeConfirmation; }
		}
		
		private static InfoPopupConfigItem connectionError;
		public static InfoPopupConfigItem ConnectionError
		{
			get { if (connectionError == null && Values != null) { connectionError = (InfoPopupConfigItem) Values.GetEnumItem("c2b9e80086ca076418691f450e5d860d"); } return connectionError; }
		}
		
		private static InfoPopupConfigItem connectionLostError;
		public static InfoPopupConfigItem ConnectionLostError
		{
			// The null check on the cache field is the only test. Once an entry is stored, it
			// keeps being returned even if the registry later holds a different collection; only
			// clearing this static field would make the getter look again.
			get { if (connectionLostError == null && Values != null) { connectionLostError = (InfoPopupConfigItem) Values.GetEnumItem("50bc2e72b4188be4d9e06891243b099a"); } return connectionLostError; }
		}
		
		private static InfoPopupConfigItem continueGame;
		public static InfoPopupConfigItem ContinueGame
		{
			get { if (continueGame == null && Values != null) { continueGame = (InfoPopupConfigItem) Values.GetEnumItem("1047f2f47da7b714b9961562c481429c"); } return continueGame; }
		}
		
		private static InfoPopupConfigItem deckDiscardConfirmation;
		public static InfoPopupConfigItem DeckDiscardConfirmation
		{
			get { if (deckDiscardConfirmation == null && Values != null) { deckDiscardConfirmation = (InfoPopupConfigItem) Values.GetEnumItem("c3c79ec81ef050e45a05218f45fa1f17"); } return deckDiscardConfirmation; }
		}
		
		private static InfoPopupConfigItem insufficientCoins;
		public static InfoPopupConfigItem InsufficientCoins
		{
			get { if (insufficientCoins == null && Values != null) { insufficientCoins = (InfoPopupConfigItem) Values.GetEnumItem("1d611d40776a79a4b9b84c0bf9ed06f8"); } return insufficientCoins; }
		}
		
		private static InfoPopupConfigItem insufficientCopies;
		public static InfoPopupConfigItem InsufficientCopies
		{
			// Adding an entry means repeating this shape: a private static field, a public
			// property, and a getter that checks both the field and Values before a cast lookup
			// with the entry's own key. Dropping the Values check would make the getter throw
			// NullReferenceException whenever the collection is missing.
			get { if (insufficientCopies == null && Values != null) { insufficientCopies = (InfoPopupConfigItem) Values.GetEnumItem("605d0f4efcce38445abfa1391b060c05"); } return insufficientCopies; }
		}
		
		private static InfoPopupConfigItem insufficientGems;
		public static InfoPopupConfigItem InsufficientGems
		{
			get { if (insufficientGems == null && Values != null) { insufficientGems = (InfoPopupConfigItem) Values.GetEnumItem("61d8e1f60f4d01f4f9348d5ab095be39"); } return insufficientGems; }
		}
		
		private static InfoPopupConfigItem insufficientWildcards;
		public static InfoPopupConfigItem InsufficientWildcards
		{
			get { if (insufficientWildcards == null && Values != null) { insufficientWildcards = (InfoPopupConfigItem) Values.GetEnumItem("6cb864df8ec7e7c42ae966c92a295730"); } return insufficientWildcards; }
		}
		
		private static InfoPopupConfigItem kongregateError;
		public static InfoPopupConfigItem KongregateError
		{
			get { if (kongregateError == null && Values != null) { kongregateError = (InfoPopupConfigItem) Values.GetEnumItem("ac88f848279db0749b2300947e0fd55f"); } return kongregateError; }
		}
		
		private static InfoPopupConfigItem kongregateGuestWarning;
		public static InfoPopupConfigItem KongregateGuestWarning
		{
			get { if (kongregateGuestWarning == null && Values != null) { kongregateGuestWarning = (InfoPopupConfigItem) Values.GetEnumItem("12f3e7152a27d4a45ad4f4bba1372430"); } return kongregateGuestWarning; }
		}
		
		private static InfoPopupConfigItem kongregateLinking;
		public static InfoPopupConfigItem KongregateLinking
		{
			get { if (kongregateLinking == null && Values != null) { kongregateLinking = (InfoPopupConfigItem) Values.GetEnumItem("1a5352d56f3f63c43ab19b43ed64adc9"); } return kongregateLinking; }
		}
		
		private static InfoPopupConfigItem kongregateLogoutWarning;
		public static InfoPopupConfigItem KongregateLogoutWarning
		{
			get { if (kongregateLogoutWarning == null && Values != null) { kongregateLogoutWarning = (InfoPopupConfigItem) Values.GetEnumItem("15075aa7d73ba2d4f915588a3016699b"); } return kongregateLogoutWarning; }
		}
		
		private static InfoPopupConfigItem kongregateUsername;
		public static InfoPopupConfigItem KongregateUsername
		{
			get { if (kongregateUsername == null && Values != null) { kongregateUsername = (InfoPopupConfigItem) Values.GetEnumItem("90ca817ecb0cab54384ae7e4367e34a1"); } return kongregateUsername; }
		}
		
		private static InfoPopupConfigItem maintenance;
		public static InfoPopupConfigItem Maintenance
		{
			get { if (maintenance == null && Values != null) { maintenance = (InfoPopupConfigItem) Values.GetEnumItem("bc74013d854550b469acc9b6848d3e90"); } return maintenance; }
		}
		
		private static InfoPopupConfigItem maintenanceWindow;
		public static InfoPopupConfigItem MaintenanceWindow
		{
			// The order of these properties has no effect on lookups. Each getter works on its own
			// field and key, so entries can be added or moved anywhere in the class.
			get { if (maintenanceWindow == null && Values != null) { maintenanceWindow = (InfoPopupConfigItem) Values.GetEnumItem("b718922d70f389d4fb381feccb92335a"); } return maintenanceWindow; }
		}
		
		private static InfoPopupConfigItem matchmakingError;
		public static InfoPopupConfigItem MatchmakingError
		{
			get { if (matchmakingError == null && Values != null) { matchmakingError = (InfoPopupConfigItem) Values.GetEnumItem("388577d384b6a4a4989fb0e6293c74e8"); } return matchmakingError; }
		}
		
		private static InfoPopupConfigItem obsoleteVersionError;
		public static InfoPopupConfigItem ObsoleteVersionError
		{
			get { if (obsoleteVersionError == null && Values != null) { obsoleteVersionError = (InfoPopupConfigItem) Values.GetEnumItem("5a81326ee83b0834297671807c17ab1e"); } return obsoleteVersionError; }
		}
		
		private static InfoPopupConfigItem promoPurchase;
		public static InfoPopupConfigItem PromoPurchase
		{
			get { if (promoPurchase == null && Values != null) { promoPurchase = (InfoPopupConfigItem) Values.GetEnumItem("ac07d6a9819a1954987736554bbbf9a6"); } return promoPurchase; }
		}
		
		private static InfoPopupConfigItem promoPurchaseTutorial;
		public static InfoPopupConfigItem PromoPurchaseTutorial
		{
			get { if (promoPurchaseTutorial == null && Values != null) { promoPurchaseTutorial = (InfoPopupConfigItem) Values.GetEnumItem("d406352f482bf8c4fa61b29e0a1f98ce"); } return promoPurchaseTutorial; }
		}
		
		private static InfoPopupConfigItem purchaseErrorServer;
		public static InfoPopupConfigItem PurchaseErrorServer
		{
			// On a cache miss, Values is read twice, once in the guard and once for the lookup.
			// After the collection is cached, both reads just return the static field, so no extra
			// registry call happens.
			get { if (purchaseErrorServer == null && Values != null) { purchaseErrorServer = (InfoPopupConfigItem) Values.GetEnumItem("2c96529dd8e0eec48a168dd7012811b1"); } return purchaseErrorServer; }
		}
		
		private static InfoPopupConfigItem purchaseErrorStore;
		public static InfoPopupConfigItem PurchaseErrorStore
		{
			get { if (purchaseErrorStore == null && Values != null) { purchaseErrorStore = (InfoPopupConfigItem) Values.GetEnumItem("e2f81ada09b81c94c98dd9c42ed2f159"); } return purchaseErrorStore; }
		}
		
		private static InfoPopupConfigItem questRefreshConfirmation;
		public static InfoPopupConfigItem QuestRefreshConfirmation
		{
			get { if (questRefreshConfirmation == null && Values != null) { questRefreshConfirmation = (InfoPopupConfigItem) Values.GetEnumItem("a531f64ede5cd2f4cae7d88d94b2341b"); } return questRefreshConfirmation; }
		}
		
		private static InfoPopupConfigItem questRefreshConfirmationSteam;
		public static InfoPopupConfigItem QuestRefreshConfirmationSteam
		{
			// The cast to InfoPopupConfigItem is an explicit reference cast. If the key names an
			// entry of another EnumItem type, reading this property throws InvalidCastException
			// instead of returning null.
			get { if (questRefreshConfirmationSteam == null && Values != null) { questRefreshConfirmationSteam = (InfoPopupConfigItem) Values.GetEnumItem("4ee72d16da557324b94561edb86a6b72"); } return questRefreshConfirmationSteam; }
		}
		
		private static InfoPopupConfigItem quitGame;
		public static InfoPopupConfigItem QuitGame
		{
			get { if (quitGame == null && Values != null) { quitGame = (InfoPopupConfigItem) Values.GetEnumItem("a02c65af2ca02284c858db488b05b2ed"); } return quitGame; }
		}
		
		private static InfoPopupConfigItem removeDeckConfirmation;
		public static InfoPopupConfigItem RemoveDeckConfirmation
		{
			get { if (removeDeckConfirmation == null && Values != null) { removeDeckConfirmation = (InfoPopupConfigItem) Values.GetEnumItem("0da7809ca88ac3f46ab2b32f84ca2e8b"); } return removeDeckConfirmation; }
		}
		
		private static InfoPopupConfigItem removeFriendConfirmation;
		public static InfoPopupConfigItem RemoveFriendConfirmation
		{
			get { if (removeFriendConfirmation == null && Values != null) { removeFriendConfirmation = (InfoPopupConfigItem) Values.GetEnumItem("f701e01ea148bde469e004a9f55fe4a7"); } return removeFriendConfirmation; }
		}
		
		private static InfoPopupConfigItem removeLastDeck;
		public static InfoPopupConfigItem RemoveLastDeck
		{
			get { if (removeLastDeck == null && Values != null) { removeLastDeck = (InfoPopupConfigItem) Values.GetEnumItem("f611b51581e11a540864d125fb972d56"); } return removeLastDeck; }
		}
		
		private static InfoPopupConfigItem rewardQueueDefault;
		public static InfoPopupConfigItem RewardQueueDefault
		{
			get { if (rewardQueueDefault == null && Values != null) { rewardQueueDefault = (InfoPopupConfigItem) Values.GetEnumItem("cc77e0a44af8b624a95e98d0a213cec9"); } return rewardQueueDefault; }
		}
		
		private static InfoPopupConfigItem rewardQueueSeason_1;
		public static InfoPopupConfigItem RewardQueueSeason_1
		{
			// The numbered season properties differ only in field and key. Nothing computes the
			// key from the number, so a caller wanting a given season must pick the matching
			// property itself.
			get { if (rewardQueueSeason_1 == null && Values != null) { rewardQueueSeason_1 = (InfoPopupConfigItem) Values.GetEnumItem("462a301bad0c94a4b877bc9dcb50ca1c"); } return rewardQueueSeason_1; }
		}
		
		private static InfoPopupConfigItem rewardQueueSeason_2;
		public static InfoPopupConfigItem RewardQueueSeason_2
		{
			get { if (rewardQueueSeason_2 == null && Values != null) { rewardQueueSeason_2 = (InfoPopupConfigItem) Values.GetEnumItem("1c015b5de474c0b4dbbbda5100e5c495"); } return rewardQueueSeason_2; }
		}
		
		private static InfoPopupConfigItem rewardQueueSeason_3;
		public static InfoPopupConfigItem RewardQueueSeason_3
		{
			get { if (rewardQueueSeason_3 == null && Values != null) { rewardQueueSeason_3 = (InfoPopupConfigItem) Values.GetEnumItem("5155fbbbc7f327748aeb1f30001c0663"); } return rewardQueueSeason_3; }
		}
		
		private static InfoPopupConfigItem rewardQueueSeason_4;
		public static InfoPopupConfigItem RewardQueueSeason_4
		{
			get { if (rewardQueueSeason_4 == null && Values != null) { rewardQueueSeason_4 = (InfoPopupConfigItem) Values.GetEnumItem("1e3991f12798f7044beec7b595a4ffa5"); } return rewardQueueSeason_4; }
		}
		
		private static InfoPopupConfigItem rewardQueueSeason_5;
		public static InfoPopupConfigItem RewardQueueSeason_5
		{
			get { if (rewardQueueSeason_5 == null && Values != null) { rewardQueueSeason_5 = (InfoPopupConfigItem) Values.GetEnumItem("027a64cd8a087074ba3ca3c4f1a6a90c"); } return rewardQueueSeason_5; }
		}
		
		private static InfoPopupConfigItem rewardQueueSeason_6;
		public static InfoPopupConfigItem RewardQueueSeason_6
		{
			// Callers should expect null here whenever the collection or the entry cannot be
			// resolved, and should check before using Data or the implicit conversion.
			get { if (rewardQueueSeason_6 == null && Values != null) { rewardQueueSeason_6 = (InfoPopupConfigItem) Values.GetEnumItem("4969ce1008042064b949541aa97a3e52"); } return rewardQueueSeason_6; }
		}
		
		private static InfoPopupConfigItem timeoutError;
		public static InfoPopupConfigItem TimeoutError
		{
			get { if (timeoutError == null && Values != null) { timeoutError = (InfoPopupConfigItem) Values.GetEnumItem("a5109df8032bb6f4697388e2092e9d57"); } return timeoutError; }
		}
		
		private static InfoPopupConfigItem unknownError;
		public static InfoPopupConfigItem UnknownError
		{
			get { if (unknownError == null && Values != null) { unknownError = (InfoPopupConfigItem) Values.GetEnumItem("eccb2c3de41a658459fbc8d874ca1f1f"); } return unknownError; }
		}
		
		private static InfoPopupConfigItem unknownMatchError;
		public static InfoPopupConfigItem UnknownMatchError
		{
			get { if (unknownMatchError == null && Values != null) { unknownMatchError = (InfoPopupConfigItem) Values.GetEnumItem("f4d0b5a09a786c64b9beb14bafb23c19"); } return unknownMatchError; }
		}
		
		private static InfoPopupConfigItem unknownUserError;
		public static InfoPopupConfigItem UnknownUserError
		{
			// The caches are static and shared by all callers. The first successful read from any
			// code path fixes the value that every later caller receives.
			get { if (unknownUserError == null && Values != null) { unknownUserError = (InfoPopupConfigItem) Values.GetEnumItem("50082bd60dc175140b28bd05436ebd44"); } return unknownUserError; }
		}
		
		private static InfoPopupConfigItem upgradeCoins;
		public static InfoPopupConfigItem UpgradeCoins
		{
			get { if (upgradeCoins == null && Values != null) { upgradeCoins = (InfoPopupConfigItem) Values.GetEnumItem("d30d065097516bc4f9c6bbaa58c97f53"); } return upgradeCoins; }
		}
		
		private static InfoPopupConfigItem upgradePack;
		public static InfoPopupConfigItem UpgradePack
		{
			get { if (upgradePack == null && Values != null) { upgradePack = (InfoPopupConfigItem) Values.GetEnumItem("fa3b9e05bd8bc1b44a7e4d352217955b"); } return upgradePack; }
		}
		
		private static InfoPopupConfigItem steamAuthenticationFailed;
		public static InfoPopupConfigItem SteamAuthenticationFailed
		{
			// Each property caches its own reference. If two properties were given the same key,
			// both would resolve to the same entry, each through its own lookup.
			get { if (steamAuthenticationFailed == null && Values != null) { steamAuthenticationFailed = (InfoPopupConfigItem) Values.GetEnumItem("98a6c591609964d4d8726d742d7c4473"); } return steamAuthenticationFailed; }
		}
		
		private static InfoPopupConfigItem steamPurchaseInitiationFailed;
		public static InfoPopupConfigItem SteamPurchaseInitiationFailed
		{
			// Like the other entries, this returns null rather than throwing when either the
			// collection lookup or the entry lookup yields nothing.
			get { if (steamPurchaseInitiationFailed == null && Values != null) { steamPurchaseInitiationFailed = (InfoPopupConfigItem) Values.GetEnumItem("17f1f8c2480de39439338d6690eab0da"); } return steamPurchaseInitiationFailed; }
		}
	}
}
