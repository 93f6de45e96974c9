/*
 * Immutable account snapshot: the constructor copies the user id, level, rank and card count, and
 * pulls three currency totals out of a resource dictionary keyed by name.
 */
using System.Collections.Generic;

namespace Pelsara.Mirage.Account
{
    public struct AccountData : IAccountData
    {
        public string UserId { get; private set; }
        public int Level { get; private set; }
        public int Rank { get; private set; }
        public int Cards { get; private set; }
        public int Gold { get; private set; }
        public int Gems { get; private set; }
        public int FusionStones { get; private set; }

        public AccountData(string userId, int level, int rank, int cards, Dictionary<string, int> resources)
        {
            this.UserId = userId;
            
            this.Level = level;
            this.Rank = rank;
            this.Cards = cards;

            // TryGetValue writes 0 to the out variable when the key is absent, so a missing
            // "soft", "hard" or "wildcard" entry leaves that total at 0.
            int dCurrency = 0;           
            resources.TryGetValue("soft", out dCurrency);
            this.Gold = dCurrency;
            
            int dPremiumCurrency = 0;
            resources.TryGetValue("hard", out dPremiumCurrency);
            this.Gems = dPremiumCurrency;
            
            int dWildcards = 0;
            resources.TryGetValue("wildcard", out dWildcards);
            this.FusionStones = dWildcards;
        }
    }
}
