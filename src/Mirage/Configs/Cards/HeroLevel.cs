/*
 * Hero level entry with a strength value. It passes a zero modifier, so hero mana cost stays
 * constant across levels.
 */
namespace Pelsara.Mirage.Configs.Cards {
    public class HeroLevel : CardLevel {
        
        private int strength;
        
        public HeroLevel(Ability ability, int strength) : base(ability, 0) {
            this.strength = strength;
        }
        
        public int Strength => strength;
    }
}
