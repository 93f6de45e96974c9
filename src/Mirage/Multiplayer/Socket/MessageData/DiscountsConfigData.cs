/*
 * Describes one discount: unsigned start and end values, a DiscountType, a label and an amount.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    public class DiscountsConfigData
    {
        public ulong start;
        public ulong end;
        public DiscountType type;
        public string label;
        public int amount;

        public DiscountsConfigData()
        {
        }
    }
}
