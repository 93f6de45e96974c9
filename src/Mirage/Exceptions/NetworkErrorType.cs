/*
 * Numeric network error codes grouped in ranges: 220 for an unknown message, the 3000s for server,
 * purchase, gameplay and store errors, and the 4000s for Steam orders and the Steam store.
 */
namespace Pelsara.Mirage.Exceptions
{
    public enum NetworkErrorType
    {
        /// <summary>
        /// Zero, so an unset value reads as UNKNOWN.
        /// </summary>
        UNKNOWN = 0,
        MESSAGE_UNKNOWN = 220,
        MIRAGE_SERVER_ERROR = 3000,
        MIRAGE_NO_PRODUCT = 3201,
        MIRAGE_ALREADY_PURCHASED = 3202,
        MIRAGE_PURCHASE_LIMIT = 3204,
        MIRAGE_GAMEPLAY_UNKNOWN_MATCH = 3110,
        MIRAGE_GAMEPLAY_PACKET_EXPIRED = 3160,
        MIRAGE_STORE_RECEIPT_INVALID = 3220,
        MIRAGE_STORE_UNSUPPORTED_PRODUCT = 3221,
        MIRAGE_STORE_UNSUPPORTED_STORE = 3222,
        MIRAGE_STORE_NO_REWARD = 3225,
        STEAM_UNKNOWN_PRODUCT = 4000,
        STEAM_ORDER_NOT_FOUND = 4001,
        STEAM_ORDER_INVALID = 4002,
        STEAM_ORDER_ALREADY_FINALIZED = 4003,
        STEAM_STORE_ERROR = 4100,
    }
}
