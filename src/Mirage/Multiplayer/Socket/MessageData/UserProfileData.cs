/*
 * Holds a user's profile as read-only properties that only the constructor sets: name, uid, level,
 * experience, base HP, trophies, bonus stars, current and highest rank, and product offers. The
 * constructor unpacks a packed level array into three separate values and checks its length first.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    using UnityEngine;

    public class UserProfileData
    {
        private string name;
        private string uid;

        private int level;
        private int experience;
        private int baseHP;

        private int trophies;
        private int bonusStars;
        private int rank;
        private int highestRank;

        private UserProductData offers;

        public string Name { get { return this.name; } }

        public string Uid { get { return this.uid; } }

        public int Level { get { return this.level; } }

        public int Experience { get { return this.experience; } }

        public int BaseHP { get { return this.baseHP; } }

        public int Trophies { get { return this.trophies; } }

        public int BonusStars { get { return this.bonusStars; } }

        public int Rank { get { return this.rank; } }

        public int HighestRank { get { return this.highestRank; } }

        public UserProductData Offers { get { return this.offers; } }

        public UserProfileData(string name, string uid, int[] level, int trophies, int bonusStars, int rank, int highestRank, UserProductData offers)
        {
            this.name = name;
            this.uid = uid;

            // The array must be exactly [level, experience, baseHP]; for example {5, 120, 300}
            // gives Level 5, Experience 120 and BaseHP 300. Any other length is logged and
            // replaced by a zero-filled array, so all three read 0. A null array throws
            // NullReferenceException here.
            if (level.Length != 3)
            {
                Debug.LogError("User level data is not in correct format");
                level = new int[3];
            }

            this.level = level[0];
            this.experience = level[1];
            this.baseHP = level[2];

            this.trophies = trophies;
            this.bonusStars = bonusStars;
            this.rank = rank;
            this.highestRank = highestRank;

            this.offers = offers;
        }
    }
}
