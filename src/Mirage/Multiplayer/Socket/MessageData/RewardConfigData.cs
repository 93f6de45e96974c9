/*
 * Groups reward contents: chest configs keyed by string, resource amounts keyed by string, and
 * card IDs.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    using System.Collections.Generic;

    public class RewardConfigData
    {
        public Dictionary<string, ChestConfigData> chests;
        public Dictionary<string, int> resources;
        public string[] cards;

        /// <summary>
        /// Starts all three collections empty rather than null.
        /// </summary>
        public RewardConfigData()
        {
            this.chests = new Dictionary<string, ChestConfigData>();
            this.resources = new Dictionary<string, int>();
            this.cards = new string[0];
        }
    }
}
