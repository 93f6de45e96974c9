/*
 * Ids of socket messages the client receives, grouped by feature. Many equal the matching send id
 * plus 200; for example, MATCHMAKING_START 50 becomes 250 and SHOP_BUY 100 becomes 300.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public enum SocketReceiveMessageType
    {
        // global
        ACKNOWLEDGE = 200,
        SERVER_TIME = 230,
        STARTUP_DATA = 240,
        PLAYER_GAME_INFO = 245,
        DECK_CREATED = 241,

        // matchmaking
        MATCHMAKING_START = 250,
        MATCHMAKING_CANCEL = 251,

        // match
        MATCH_START = 260,
        MATCH_RESULT = 261,
        MATCH_RESUME = 263,
        MATCH_EMOTE = 264,

        // collection
        CARD_FUSED = 270,
        CARD_UNLOCKED = 271,
        CARDS_CONVERTED = 272,

        // shop
        SHOP_BUY = 300,
        SHOP_BUY_CARD = 301,
        STORE_STEAM_REQUEST = 303,
        STORE_PURCHASE = 305,
        SHOP_USER_PRODUCTS = 308,
        SHOP_PRODUCTS = 309,

        // quests
        QUEST_COMPLETE = 310,
        QUEST_CANCEL = 312,
        QUEST_GET = 314,
        QUEST_REFRESH = 316,

        // ads
        AD_REWARD = 320,
        KONG_LOGIN_REWARD = 322,

        // friends
        FRIEND_UPDATES = 330,
        FRIEND_STATUS_UPDATE = 331,
        FRIEND_FOUND = 332,
        FRIEND_REQUEST = 333,
        FRIEND_ACCEPT = 334,
        FRIEND_UNFRIEND = 337,

        CHALLENGE_FRIEND = 340,
        CHALLENGE_RESPONSE = 341,

        /// <summary>
        /// Counterparts of the cheat sends 1070 to 1072, offset by 1000 rather than 200.
        /// </summary>
        RECEIVE_REWARD = 2070,
        RECEIVE_CARDS = 2071,
        RECEIVE_RESOURCES = 2072
    }
}
