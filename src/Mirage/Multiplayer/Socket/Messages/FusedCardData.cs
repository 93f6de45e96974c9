/*
 * Fused card message payload: card id, experience and level.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public struct FusedCardData
    {
        public string cardId;
        public int exp;
        public int level;
    }
}
