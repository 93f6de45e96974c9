/*
 * Wraps a list of gifted rewards in a read-only view. The list is kept by reference, so later
 * changes made by the caller show through.
 */
using System.Collections.Generic;

namespace Pelsara.Mirage.Multiplayer
{
    public class PlayerGameInfoData
    {
        private List<GiftedRewardData> gifts;
        public IEnumerable<GiftedRewardData> Gifts => gifts.AsReadOnly();

        public PlayerGameInfoData(List<GiftedRewardData> gifts)
        {
            this.gifts = gifts;
        }
    }
}
