/*
 * Unit level entry with a strength value. Its zero mana modifier keeps the unit's cost fixed
 * across levels.
 */
namespace Pelsara.Mirage.Configs.Cards {
    public class UnitLevel : CardLevel {
        
        private int strength;

        public UnitLevel(Ability ability, int strength) : base(ability, 0) {
            this.strength = strength;
        }
        
        public int Strength => strength;
    }
}
