/*
 * Builds a table of Level objects keyed by row index from server level rows. Each Level holds its
 * starting experience, the next level's starting experience and its base HP. LevelConfig fills the
 * table once in its constructor, then answers lookups and HP-progress fractions; Level itself only
 * stores values and computes progress within its own span.
 */
using System.Collections.Generic;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer
{
    public class Level
    {
        private int levelIndex;

        public int LevelIndex => levelIndex;

        private int expRequired;
        public int ExpRequired => expRequired;
        
        private int nextLevelRequired;
        public int NextLevelRequired => nextLevelRequired;

        private int globalExpRequired;
        public int GlobalExpRequired => globalExpRequired;
        
        private int baseHp;
        public int BaseHp => baseHp;

        private bool isLastLevel;
        public bool IsLastLevel => isLastLevel;


        public Level(int levelIndex, int expRequired, int nextLevelRequired, int baseHp)
        {
            this.levelIndex = levelIndex;
            this.expRequired = expRequired;
            this.nextLevelRequired = nextLevelRequired;
            this.baseHp = baseHp;
        }

        public override string ToString()
        {
            return levelIndex.ToString();
        }

        /// <summary>
        /// Not clamped. With expRequired 100 and nextLevelRequired 300, exp 150 gives 0.25, exp 50
        /// gives -0.25 and exp 400 gives 1.5.
        /// </summary>
        public float GetExperienceProgress(int exp)
        {
            return (float) (exp - expRequired) / (nextLevelRequired - expRequired);
        }
    }

    public class LevelConfig
    {
        public int MaxLevel => levels.Count;

        private Dictionary<int, Level> levels = new Dictionary<int, Level>();

        public LevelConfig(LevelConfigData[] levels)
        {
            for (int i = 0; i < levels.Length; i++)
            {
                // Null rows are skipped, leaving a gap in the keys, and MaxLevel counts only
                // stored levels.
                if (levels[i] != null)
                {
                    // The last row has no successor and keeps 1. With three rows, i=0 takes row
                    // 1's expRequired, while i=2 fails the check 3 >= 4 and keeps 1.
                    int levelUpNextRequired = 1;
                    if (levels.Length >= i + 2)
                    {
                        levelUpNextRequired = levels[i + 1].expRequired;
                    }

                    this.levels.Add(i, new Level(i, levels[i].expRequired, levelUpNextRequired, levels[i].baseHP));
                }
            }

            // Add level 0
            if (!this.levels.ContainsKey(0))
            {
                // Used only when row 0 was absent or null: start 1, next 1, base HP 10.
                this.levels.Add(0, new Level(0, 1, 1, 10));
            }
        }

        public Level GetLevel(int level)
        {
            // Unknown level numbers fall back to level 0.
            if (!levels.ContainsKey(level)) return levels[0];
            return levels[level];
        }

        public float GetProgressToNextHpIncrease(int currentBaseHP, int currentLevel, int experience)
        {
            // Returns -1 when currentLevel equals MaxLevel.
            if (currentLevel == MaxLevel)
            {
                return -1;
            }

            float currentLevelExperience = 0;
            float beginExperience = int.MaxValue;
            float endExperience = int.MinValue;
            // Scans levels in index order. beginExperience becomes the lowest ExpRequired among
            // levels with BaseHp at least currentBaseHP, and endExperience follows the latest such
            // level. The scan stops at the first level with higher HP. Example: HP 10, 10, 12 at
            // exp 0, 100, 250, with currentBaseHP 10 and experience 175, gives begin 0, end 250
            // and 175/250 = 0.7.
            for (int i = 0; i < MaxLevel; i++)
            {
                Level level = levels[i];
                if (level.BaseHp >= currentBaseHP)
                {
                    if (level.ExpRequired < beginExperience)
                    {
                        beginExperience = level.ExpRequired;
                    }
                
                    endExperience = levels[i].ExpRequired;
                    if (level.BaseHp > currentBaseHP)
                    {
                        currentLevelExperience = experience - beginExperience;
                        break;
                    }
                }
            }
            
            return (float)currentLevelExperience / (float)(endExperience - beginExperience);
        }
    }
}
