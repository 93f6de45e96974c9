/*
 * Converts deserialized server message data into client models: match states, game results, play
 * options, card templates, shop products, store prices, quest progress and reward updates. Every
 * method is static, and they share service references for the local user id, card templates and
 * quest data. ParseMatchStateData works in a fixed order. It registers generated templates, builds
 * players and hands, then tiles, then pieces, and finally spreads each base across its row. Each
 * step looks up by id the templates, players or tiles that an earlier step created.
 */
#pragma warning disable 649

using System;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Enums;
using Pelsara.Framework.Utilities;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Configs;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Configs.Units;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Quest;
using Pelsara.Mirage.UI.CardVisualization;
using Obbetro;
using UnityEngine;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public static class MessageDataUtility
	{
		/// <summary>
		/// Tint for a player whose uid equals the local user's id; every other player gets
		/// remoteColor. The 0–255 components are scaled to Unity's 0–1 range.
		/// </summary>
		private static readonly Color localColor = new Color (57f / 255f, 118f / 255f, 205f / 255f);
		private static readonly Color remoteColor = new Color (196f / 255f, 58f / 255f, 51f / 255f);

		/// <summary>
		/// Maps lower-case rarity strings from card template data. ParseCardTemplateData indexes
		/// this dictionary directly, so any other spelling or case throws KeyNotFoundException.
		/// </summary>
		private static Dictionary<string, Rarity> rarityMap = new Dictionary<string, Rarity> () {
			{ "common", Rarity.Common },
			{ "rare", Rarity.Rare },
			{ "epic", Rarity.Epic },
			{ "legendary", Rarity.Legendary }
		};

		/// <summary>
		/// Supplies the local user id that decides which color each player gets.
		/// </summary>
		private static ServiceReference<UserDataService> userDataService;
		private static ServiceReference<ICardCollectionManager> cardCollectionManager;
		/// <summary>
		/// Registers server-generated templates and looks up templates by id when pieces are
		/// placed.
		/// </summary>
		private static ServiceReference<ICardConfigManager> cardConfigManager;
		/// <summary>
		/// Provides the current quest list that ParseRewardsData lines quest rewards up against.
		/// </summary>
		private static ServiceReference<QuestService> questService;

		/// <summary>
		/// Builds a MatchState from the current message format, creating the players, hands, tiles
		/// and board pieces it describes. The user data and card config services must be available
		/// when this runs.
		/// </summary>
		public static MatchState ParseMatchStateData (MatchStateData matchStateData)
		{
			string localUserId = userDataService.Reference.UserData.UserID;

			// Add generated templates to the card config manager.
			foreach (string generatedTemplate in matchStateData.generatedTemplates ?? new string[0])
			{
				// A null generatedTemplates list counts as empty. Templates are registered before
				// pieces are read so that GetCardTemplate below can find cards the server
				// generated for this match.
				JSONObject cardTemplateJson = JSONObject.Create(generatedTemplate);
				cardConfigManager.Reference.GenerateCardTemplate(cardTemplateJson);
			}

			// Parse player data.
			Player startingPlayer = null;
			Player activePlayer = null;
			List<Player> players = new List<Player>();

			for (int i = 0; i < matchStateData.players.Count; i++)
			{
				MessageData.PlayerData playerData = matchStateData.players[i];

				// The color depends only on whether this uid matches the local user's id.
				Player player = new Player(playerData.uid, playerData.displayName, playerData.currentMana, playerData.maxMana,
					playerData.rank, playerData.trophies, playerData.kingdom, playerData.uid == localUserId ? localColor : remoteColor);
				players.Add(player);

				// If several players carry a flag, the last one in the list wins. If none does,
				// the value stays null and is passed on as null.
				activePlayer = (playerData.isActive ? player : activePlayer);
				startingPlayer = (playerData.isStarting ? player : startingPlayer);

				// Create cards in each player's hand.
				for (int j = 0; j < playerData.cards.Count; j++)
				{
					CardData cardData = playerData.cards[j];

					Card card;
					// A card already known under this id is reused. Otherwise a new instance is
					// created, owned by this player's uid at the given level.
					if (!Card.TryGetFromId(cardData.id, out card))
						card = Card.CreateInstance(cardData.id, cardData.tId, playerData.uid, cardData.lvl);

					player.Hand.Add(card);
				}
			}

			// Parse board data.
			GameBoard board = new GameBoard(matchStateData.board.width, matchStateData.board.height, matchStateData.boardConfigId);

			// Create tiles for the board.
			for (int i = 0; i < matchStateData.board.tiles.Count; i++)
			{
				// Tiles arrive as a flat row-major list, so index i maps to x = i % width and y =
				// i / width. With width 5, index 12 gives (2, 2).
				Tile tile = new Tile(matchStateData.board.tiles[i],
					new IntVector2(i % board.Width, i / board.Width));
				board.AddTile(tile);
			}

			// Create pieces for the bases and the board.
			for (int i = 0; i < matchStateData.board.pieces.Count; i++)
			{
				PieceData pieceData = matchStateData.board.pieces[i];

				// A null template marks the piece as a base, so any tId the config manager does
				// not know is also treated as a base.
				CardTemplate cardTemplate = cardConfigManager.Reference.GetCardTemplate(pieceData.tId);

				// Check for a base tile object first.
				if (cardTemplate == null)
				{
					TileObject tileObject = new Base(pieceData.id,pieceData.str, ClientModel<Player>.FromId(pieceData.cId));
					ClientModel<Tile>.FromId(pieceData.pId).PlaceTileObject(tileObject);
				}
				// Then check for card templates of type Unit, Hero, or Building.
				else
				{
					StatusEffect statusEffect = StatusEffect.None;

					// The sts names are converted to StatusEffect values and OR-ed into one flag
					// set. An empty list leaves None.
					List<StatusEffect> statusEffectFlags = pieceData.sts.GetValues<StatusEffect>();
					for (int j = 0; j < statusEffectFlags.Count; j++)
						statusEffect |= statusEffectFlags[j];

					switch (cardTemplate.CardType)
					{
					case CardType.Unit:
					// Unit shares the default branch, so any card type other than Hero or
					// Building, Spell included, is placed as a Unit.
					default:
						ClientModel<Tile>.FromId(pieceData.pId).PlaceTileObject(new Unit(pieceData.id, pieceData.tId, pieceData.lvl,
							ClientModel<Player>.FromId(pieceData.cId), ClientModel<Tile>.FromId(pieceData.pId), pieceData.str, statusEffect));
						break;
					case CardType.Hero:
						ClientModel<Tile>.FromId(pieceData.pId).PlaceTileObject(new Hero(pieceData.id, pieceData.tId, pieceData.lvl,
							ClientModel<Player>.FromId(pieceData.cId), ClientModel<Tile>.FromId(pieceData.pId), pieceData.str, statusEffect));
						break;
					case CardType.Building:
						ClientModel<Tile>.FromId(pieceData.pId).PlaceTileObject(new Building(pieceData.id, pieceData.tId, pieceData.lvl,
							ClientModel<Player>.FromId(pieceData.cId), ClientModel<Tile>.FromId(pieceData.pId), pieceData.str, statusEffect));
						break;
					}
				}
			}

			// Place the bases across their whole row.
			List<Base> bases = TileObject<Base>.GetAll();
			List<Tile> tiles = ClientModel<Tile>.GetAll();
			for (int i = 0; i < bases.Count; i++)
			{
				// Finds the row of the tile the base was placed on above. First throws if the base
				// sits on no tile.
				int yIndex = tiles.First(t => t.TileObject == bases[i]).Coordinates.y;

				for (int j = 0; j < matchStateData.board.width; j++)
				{
					// Tile ids must have the form x{col}-y{row} for this lookup. With width 3 and
					// row 0, the base is placed on x0-y0, x1-y0 and x2-y0.
					ClientModel<Tile>.FromId("x" + j + "-y" + yIndex).PlaceTileObject(bases[i]);
				}
			}

			// Create the new match state object.
			BoardLayout boardLayout = matchStateData.boardConfigId.ToLower().GetValue<BoardLayout>();
			// The starting player is passed first, then the active player.
			return new MatchState(matchStateData.matchId, boardLayout, board, players, startingPlayer, activePlayer);
		}

		/// <summary>
		/// Builds a MatchState from the older message format, which names exactly two players
		/// (bottom, then top) and gives each tile explicit coordinates. Hands and non-base pieces
		/// are not read.
		/// </summary>
		public static MatchState ParseOldMatchStateData(OldMatchStateData matchStateData)
		{
			string localUserId = userDataService.Reference.UserData.UserID;

			// Create players from match state data.
			List<Player> players = new List<Player> ();

			Player bottomPlayer = new Player(matchStateData.bottomPlayer.uid, matchStateData.bottomPlayer.displayName, matchStateData.bottomPlayer.currentMana,
				matchStateData.bottomPlayer.maxMana, matchStateData.bottomPlayer.rank, matchStateData.bottomPlayer.trophies,
				matchStateData.bottomPlayer.kingdom, matchStateData.bottomPlayer.uid == localUserId ? localColor : remoteColor);
			players.Add(bottomPlayer);
			Player topPlayer = new Player(matchStateData.topPlayer.uid, matchStateData.topPlayer.displayName, matchStateData.topPlayer.currentMana,
				matchStateData.topPlayer.maxMana, matchStateData.topPlayer.rank, matchStateData.topPlayer.trophies,
				matchStateData.topPlayer.kingdom, matchStateData.topPlayer.uid == localUserId ? localColor : remoteColor);
			players.Add(topPlayer);

			// The bottom player is chosen when its id matches activePlayerUserid. Otherwise the
			// top player is used, even if neither id matches.
			Player activePlayer = (players[0].Id == matchStateData.activePlayerUserid ? players[0] : players[1]);
			// The same player fills both player slots of the MatchState built below.
			Player localPlayer = activePlayer;

			GameBoard board = new GameBoard(matchStateData.board.width, matchStateData.board.height, matchStateData.boardConfigId);

			// Parse tiles from match state data.
			for (int i = 0; i < matchStateData.board.tiles.Count; i++)
			{
				Tile tile = new Tile (matchStateData.board.tiles[i].tileId, new IntVector2(matchStateData.board.tiles[i].x, matchStateData.board.tiles[i].y));

				if (matchStateData.board.tiles [i].tileObject != null) {
					TileObject tileObject = null;
					// An existing tile object with this id is reused. Otherwise the entry becomes
					// a Base, whatever it describes. The controller lookup relies on the two
					// players created above being findable by id.
					if (!ClientModel<TileObject>.TryGetFromId(matchStateData.board.tiles [i].tileObject.tileObjectId, out tileObject)) {
						string id = matchStateData.board.tiles[i].tileObject.tileObjectId;
						Player controller = ClientModel<Player>.FromId(matchStateData.board.tiles[i].tileObject.controllerId);
						int strength = matchStateData.board.tiles[i].tileObject.strength;

						tileObject = new Base(id, strength, controller);
					}
					tile.PlaceTileObject(tileObject);
				}

				board.AddTile(tile);
			}

			// Create new match state object.
			BoardLayout boardLayout = matchStateData.boardConfigId.ToLower().GetValue<BoardLayout>();
			return new MatchState(matchStateData.matchId, boardLayout, board, players, activePlayer, localPlayer);
		}

		/// <summary>
		/// The returned list has one entry per top-level game result, in message order.
		/// </summary>
		public static List<GameResult> ParseGameResultData(GameResultListData gameResultData)
		{
			return CreateGameResults(gameResultData);
		}

		private static List<GameResult> CreateGameResults(GameResultListData gameResultListData)
		{
			List<GameResult> gameResults = new List<GameResult>();

			for (int i = 0; i < gameResultListData.gameResults.Count; i++)
			{
				gameResults.Add(CreateGameResult(gameResultListData.gameResults[i]));
			}

			return gameResults;
		}

		private static GameResult CreateGameResult(GameResultData gameResultData)
		{
			// Entries that are themselves result lists become a CompositeGameResult, built by
			// recursing through CreateGameResults to any depth. All other entries build themselves
			// through CreateInstance.
			if (gameResultData is GameResultListData)
				return new CompositeGameResult(CreateGameResults ((object) gameResultData as GameResultListData));

			return gameResultData.CreateInstance();
		}

		public static Options ParseOptionsData(OptionsData optionsData)
		{
			// A null optionsData returns null, so callers must handle a missing options object.
			if (optionsData == null)
				return null;

			List<PlayOptions> playOptions = new List<PlayOptions>();

			for (int i = 0; i < optionsData.playOptions.Count; i++)
			{
				string cardId = optionsData.playOptions[i].cardId;

				// A play option with no tile list gets an empty list. Otherwise only each tile's
				// tileId is kept, in order.
				List<string> tiles = optionsData.playOptions[i].tiles == null ? new List<string>() :
					optionsData.playOptions[i].tiles.Select(t => t.tileId).ToList();

				playOptions.Add(new PlayOptions(cardId, tiles));
			}

			// recycleOptions is passed through unchanged.
			return new Options(playOptions, optionsData.recycleOptions);
		}

		/// <summary>
		/// Builds a five-level CardTemplate of the subclass that matches the card type. Visuals are
		/// looked up by cardId first, then by "token-" plus the first subtype. If both fail, they
		/// fall back by card type: Building gets NoBuildingCardData and every other type gets
		/// NoHeroCardData. For example, an unknown cardId with subTypes ["x"] tries "token-x" next.
		/// </summary>
		public static CardTemplate ParseCardTemplateData(CardTemplateData cardTemplateData)
		{
			CardVisualsDataItem cardVisualsDataItem = Enum<CardVisualsDataItem>.GetEnumItemByName(cardTemplateData.cardId);
			if (cardVisualsDataItem == null && cardTemplateData.subTypes != null && !cardTemplateData.subTypes.IsEmpty())
				cardVisualsDataItem = Enum<CardVisualsDataItem>.GetEnumItemByName("token-" + cardTemplateData.subTypes[0]);
			if (cardVisualsDataItem == null)
			{
				switch((CardType) cardTemplateData.cardType)
				{
				case CardType.Hero:
					cardVisualsDataItem = CardVisualsDataItem.NoHeroCardData;
					break;
				case CardType.Building:
					cardVisualsDataItem = CardVisualsDataItem.NoBuildingCardData;
					break;
				default:
					cardVisualsDataItem = CardVisualsDataItem.NoHeroCardData;
					break;
				}
			}

			bool collectible = cardTemplateData.collectible;
			string cardId = cardTemplateData.cardId;
			string cardTitle = cardTemplateData.name;
			int manaCost = cardTemplateData.manaCost;
			int movement = cardTemplateData.movement;
			List<UnitType> unitTypes = cardTemplateData.subTypes.GetValues<UnitType>();
			Rarity cardRarity = rarityMap[cardTemplateData.cardRarity];
			Kingdom kingdom = (Kingdom)cardTemplateData.kingdom;

			List<CardLevel> cardLevels = new List<CardLevel>();
			for (int i = 1; i <= 5; i++)
			{
				// Levels are read by reflection from public fields level1 through level5. If a
				// field is missing, GetField returns null and the GetValue call throws.
				CardLevelData cardLevelData = (CardLevelData) typeof(CardTemplateData).GetField("level" + i).GetValue(cardTemplateData);

				// Each level gets its own Ability, numbered 1 to 5, built from that level's JSON
				// and the trigger type of the chosen visuals.
				Ability ability = new Ability(cardId, i, cardVisualsDataItem.AbilityTriggerType, JSONObject.Create(cardLevelData.ability));

				CardLevel cardLevel = null;
				// An unlisted card type leaves cardLevel null, and that null is still added to the
				// list.
				switch ((CardType) cardTemplateData.cardType)
				{
				case CardType.Unit:
					cardLevel = new UnitLevel(ability, cardLevelData.strength);
					break;
				case CardType.Hero:
					cardLevel = new HeroLevel(ability, cardLevelData.strength);
					break;
				case CardType.Spell:
					cardLevel = new SpellLevel(ability, cardLevelData.manaCostModifier);
					break;
				case CardType.Building:
					cardLevel = new BuildingLevel(ability, cardLevelData.strength);
					break;
				}
				cardLevels.Add(cardLevel);
			}

			CardTemplate cardTemplate = null;
			// Only Unit and Hero templates take unit types and movement. An unlisted card type
			// returns null.
			switch ((CardType) cardTemplateData.cardType)
			{
			case CardType.Unit:
				cardTemplate = new UnitCardTemplate(cardId, collectible, cardTitle, cardRarity, kingdom, unitTypes, manaCost, movement, cardLevels, cardVisualsDataItem, null);
				break;
			case CardType.Hero:
				cardTemplate = new HeroCardTemplate(cardId, collectible, cardTitle, cardRarity, kingdom, unitTypes, manaCost, movement, cardLevels, cardVisualsDataItem, null);
				break;
			case CardType.Spell:
				cardTemplate = new SpellCardTemplate(cardId, collectible, cardTitle, cardRarity, kingdom, manaCost, cardLevels, cardVisualsDataItem);
				break;
			case CardType.Building:
				cardTemplate = new BuildingCardTemplate(cardId, collectible, cardTitle, cardRarity, kingdom, manaCost, cardLevels, cardVisualsDataItem);
				break;
			}

			return cardTemplate;
		}

		/// <summary>
		/// Returns false with three empty arrays when message is null. Otherwise it fills all three
		/// and returns true.
		/// </summary>
		public static bool ParseShopProducts(UserProductData message, out DailyOffer[] userProducts, out IProduct[] updatedTimedProducts, out string[] purchasedConsumableIds)
		{
			if (message == null)
			{
				purchasedConsumableIds = new string[0];
				updatedTimedProducts = new IProduct[0];
				userProducts = new DailyOffer[0];
				return false;
			}

			// The offer array keeps the message's length and indices. Null offers and offers of
			// other types stay null, and each offer receives its index i as its position.
			userProducts = new DailyOffer[message.offers.Length];

			for (int i = 0; i < message.offers.Length; i++)
			{
				if (message.offers[i] == null)
				{
					userProducts[i] = null;
					continue;
				}

				switch(message.offers[i].type)
				{
				case DailyOfferType.Card:
					userProducts[i] = new CardOffer(i, message.offers[i].cardId, message.offers[i].cost, message.offers[i].resource, message.offers[i].maxReached);
					break;
				case DailyOfferType.Wildcard:
					userProducts[i] = new WildcardOffer(i, message.offers[i].cardId, message.offers[i].cost, message.offers[i].resource, message.offers[i].maxReached);
					break;
				}
			}

			// Holds one entry per limited product, in the dictionary's enumeration order. A
			// transaction type other than the two below leaves a null entry.
			updatedTimedProducts = new IProduct[message.limited.Count];
			int p = 0;
			foreach (string productId in message.limited.Keys) {
				ProductConfigData productConfigData = message.limited[productId];
				IProduct newProduct = null;
				switch (productConfigData.type) {
				case TransactionType.ShopTransaction:
					newProduct = new ShopProduct (productId, productConfigData);
					break;
				case TransactionType.StoreTransaction:
					newProduct = new StoreProduct (productId, productConfigData);
					break;
				}

				updatedTimedProducts [p++] = newProduct;
			}

			// Consumed ids are copied into a new array rather than handing out message.consumed
			// itself.
			purchasedConsumableIds = new string[message.consumed.Length];
			for (int i = 0; i < message.consumed.Length; i++)
			{
				purchasedConsumableIds[i] = message.consumed[i];
			}

			return true;
		}

		/// <summary>
		/// On success, prices refers to the same dictionary as message, not a copy, so later
		/// changes to one show in the other. A null message yields a new empty dictionary and
		/// false.
		/// </summary>
		public static bool ParseStorePrices(Dictionary<string, ProductData> message, out Dictionary<string, ProductData> prices)
		{
			if (message == null)
			{
				prices = new Dictionary<string, ProductData> ();
				return false;
			}

			prices = message;

			return true;
		}

		/// <summary>
		/// Each row is a string array. [0] is the quest type as an int, [1] is passed as the first
		/// QuestUserData argument, [2] and [4] are parsed as bools, [3] as an int, and the optional
		/// [6] as initial progress. Malformed numbers or bools make Parse throw.
		/// </summary>
		public static UserQuestProgress ParseQuestUserData(string[][] rawQuestUserData, ulong? timestamp = null)
		{
			DateTime? utcTimestamp = null;
			if (timestamp != null) {
				// The optional Unix timestamp is converted to a UTC DateTime. It stays null when
				// none is given.
				utcTimestamp = ((ulong)timestamp).FromUnixTimestamp ();
			}

			List<QuestUserData> userQuestProgresses = new List<QuestUserData>();

			for (int i = 0; i < rawQuestUserData.Length; i++)
			{
				QuestType type = (QuestType) int.Parse(rawQuestUserData[i][0]);
				if (type != QuestType.UNIQUE) {
					// Only UNIQUE keeps the type that was sent. Any other type is replaced by 5
					// minus the row index, so rows 0, 1 and 2 become 5, 4 and 3.
					type = (QuestType)(5 - i);
				}

				// Rows shorter than seven entries get -1 as initial progress.
				int initialProgress = rawQuestUserData [i].Length >= 7 ? int.Parse (rawQuestUserData [i] [6]) : -1;

				userQuestProgresses.Add(new QuestUserData(rawQuestUserData[i][1], type, int.Parse(rawQuestUserData[i][3]), initialProgress,
					bool.Parse(rawQuestUserData[i][2]), bool.Parse(rawQuestUserData[i][4])));
			}

			return new UserQuestProgress(userQuestProgresses, utcTimestamp);
		}

		/// <summary>
		/// Gathers optional reward parts into one UserDataUpdate. A null argument yields a null
		/// trophy or level part, or an empty collection.
		/// </summary>
		public static UserDataUpdate ParseRewardsData(TrophyRewardData trophyRewardData = null, int rankReward = 0, bool wonRankedMatch = false, bool hasBonusStar = false, bool hasFirstWin = false, int[] levelData = null,
			Dictionary<string, RewardData> resourceRewardData = null, Dictionary<string, RewardData> cardRewardData = null, Dictionary<string, int> fusionStoneCards = null, ChestRewardData chestRewardData = null,
			int[] questRewardData = null)
		{
			// Get Trophies DataUpdate
			DataUpdate trophyUpdate = null;
			// The trophy change is current minus previous, with 0 spent. For example, 120 current
			// and 100 previous give a change of 20.
			if (trophyRewardData != null)
				trophyUpdate = new DataUpdate(trophyRewardData.current, trophyRewardData.current - trophyRewardData.previous, 0, false);

			UserLevelData userLevelData = null;
			if (levelData != null)
				userLevelData = new UserLevelData (levelData);

			// Get Resource DataUpdate List
			Dictionary<string, DataUpdate> resourceUpdate = new Dictionary<string, DataUpdate>();
			if (resourceRewardData != null)
			{
				foreach (string resourceId in resourceRewardData.Keys)
				{
					// Each resource keeps its current, received and spent amounts and its
					// ad-upgrade flag, keyed by resource id.
					resourceUpdate[resourceId] = new DataUpdate(resourceRewardData[resourceId].current, resourceRewardData[resourceId].received, resourceRewardData[resourceId].spent, resourceRewardData[resourceId].hasAdUpgrade);
				}
			}

			// Get Card DataUpdate List
			Dictionary<string, DataUpdate> cardUpdate = new Dictionary<string, DataUpdate>();
			if (cardRewardData != null)
			{
				foreach (string cardId in cardRewardData.Keys)
				{
					cardUpdate[cardId] = new DataUpdate(cardRewardData[cardId].current, cardRewardData[cardId].received, cardRewardData[cardId].spent, cardRewardData[cardId].hasAdUpgrade);
				}
			}

			// Get Chest ChestData List
			List<ChestData> chests = new List<ChestData>();
			if (chestRewardData != null) {
				// Creates one chest per visual id, so contents needs at least as many entries.
				// wildcards may be shorter, with missing entries becoming null, and a null
				// hasAdUpgrades array means no upgrades.
				for (int i = 0; i < chestRewardData.visualIds.Length; i++) {
					chests.Add(new ChestData (chestRewardData.visualIds [i], chestRewardData.contents[i], chestRewardData.wildcards.IsIndexInRange(i) ? chestRewardData.wildcards [i] : null,
						chestRewardData.hasAdUpgrades != null && chestRewardData.hasAdUpgrades[i]));
				}
			}

			// Get Quest QuestUpdate List
			List<QuestUpdate> questProgress = new List<QuestUpdate>();
			if (questRewardData != null)
			{
				// The result keeps one slot per quest the service holds. It adds null where the
				// quest is null or the reward array has no entry at that index, so positions stay
				// aligned.
				List<Pelsara.Mirage.Quest.QuestData> questData = questService.Reference.QuestData.ToList ();
				for (int i = 0; i < questData.Count; i++)
				{
					if (questData[i] == null || !questRewardData.IsIndexInRange(i))
					{
						questProgress.Add(null);
						continue;
					}

					int prevProgress = questData[i].Progress;
					// Both sides are capped at the target. With target 10, previous 7 and reported
					// 12, the gain is 10 - 7 = 3.
					int newProgress = Mathf.Min(questData[i].Target, questRewardData[i]) - Mathf.Min(questData[i].Target, prevProgress);
					if (questData[i].Progress >= questData[i].Target) {
						// If the quest has already reached its target, then claiming the reward after
						// won't increase its progress.
						newProgress = 0;
					}

					questProgress.Add(new QuestUpdate(questData[i], prevProgress, newProgress));
				}
			}

			// Create the userDataUpdate object
			return new UserDataUpdate(trophyUpdate, rankReward, wonRankedMatch, hasBonusStar, hasFirstWin, userLevelData, resourceUpdate, cardUpdate, chests, questProgress);
		}
	}
}
