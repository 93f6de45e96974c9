/*
 * Transaction origin codes: ShopTransaction is zero and StoreTransaction is one.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    public enum TransactionType
    {
        ShopTransaction = 0,
        StoreTransaction = 1
    }
}
