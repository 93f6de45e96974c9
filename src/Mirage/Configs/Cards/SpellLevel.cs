/*
 * Level entry whose modifier is subtracted from the card's base mana cost.
 */
namespace Pelsara.Mirage.Configs.Cards {
    public class SpellLevel : CardLevel {
        public SpellLevel(Ability ability, int manaCostModifier) : base(ability, manaCostModifier) {
            
        }
    }
}
