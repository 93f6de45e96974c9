/*
 * Ids of socket messages the client sends, grouped by feature in blocks of ten. UNKNOWN is -1, so
 * no real id is negative. Declaration order does not follow value order; for example, DECK_CREATE
 * 41 comes after 45.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public enum SocketSendMessageType
    {
        UNKNOWN = -1,

        // global
        SERVER_TIME = 20,
        SAVE_PROFILE = 30,
        STARTUP_DATA = 40,
        PLAYER_GAME_INFO = 45,
        DECK_CREATE = 41,
        DECK_UPDATE = 42,
        DECK_DELETE = 43,

        // matchmaking
        MATCHMAKING_START = 50,
        MATCHMAKING_CANCEL = 51,

        // collection
        FUSE_CARD = 70,
        UNLOCK_CARD = 71,
        CONVERT_CARDS = 72,

        // match
        MATCH_END_TURN = 81,
        MATCH_FORFEIT = 82,
        MATCH_PLAY_CARD = 83,
        MATCH_RECYCLE_CARD = 84,
        MATCH_RESUME = 85,
        MATCH_EMOTE = 86,

        /// <summary>
        /// Listed after the match block, but its value of 55 sits in the matchmaking range.
        /// </summary>
        CAMPAIGN_START = 55,

        // shop
        SHOP_BUY = 100,
        SHOP_BUY_CARD = 101,
        STORE_STEAM_REQUEST = 103,
        STORE_STEAM_VALIDATE = 104,
        STORE_PURCHASE = 105,
		STORE_USER_PRODUCTS = 108,
        SHOP_PRODUCTS = 109,

        // quests
        QUEST_COMPLETE = 110,
        QUEST_CANCEL = 112,
        QUEST_GET = 114,
        QUEST_REFRESH = 116,

        // friends
        FRIEND_UPDATES = 130,
        FRIEND_FIND = 132,
        FRIEND_REQUEST = 133,
        FRIEND_ACCEPT = 134,
        FRIEND_CANCEL = 135,
        FRIEND_UNFRIEND = 137,
        
        /// <summary>
        /// Challenge ids run from 140 to 142; CHALLENGE_CANCEL has no receive id.
        /// </summary>
        CHALLENGE_FRIEND = 140,
        CHALLENGE_RESPONSE = 141,
        CHALLENGE_CANCEL = 142,

        // ad
        REWARD_AD = 220,

        // cheat
        GET_REWARD = 1070,
        GET_CARDS = 1071,
        GET_RESOURCES = 1072,
        WIN_GAME = 1073,
        GRANT_DECKS = 1075,
        GAMEPLAY_CHEAT = 1076,
        RESET_USER = 1077,
        QUEST_INCR = 1078,
        /// <summary>
        /// The cheat ids skip 1074 and 1079, which no member uses.
        /// </summary>
        GET_TROPHIES = 1080,
        RESET_TROPHIES = 1081
    }
}
