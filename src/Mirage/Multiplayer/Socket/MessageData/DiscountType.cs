/*
 * Price modifier kinds: Discount at zero and Boost at one.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    public enum DiscountType
    {
        Discount = 0,
        Boost = 1
    }
}
