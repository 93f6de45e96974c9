/*
 * Pairs a context string with a UserDataUpdate. Both are set once in the constructor and exposed
 * only through getters.
 */
namespace Pelsara.Mirage.Multiplayer
{
    public class GiftedRewardData
    {
        private string context;
        public string Context => context;

        private UserDataUpdate rewards;
        public UserDataUpdate Rewards => rewards;

        public GiftedRewardData(string context, UserDataUpdate rewards)
        {
            this.context = context;
            this.rewards = rewards;
        }
    }
}
