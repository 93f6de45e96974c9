/*
 * Daily offer kinds in message data; Card is the zero default.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    public enum DailyOfferType
    {
        Card = 0,
        Wildcard = 1
    }
}
