using Pelsara.Framework.Enums;

namespace Pelsara.Mirage.Client.Tasks
{
    /// <summary>
    /// An item of the ability effect data: the listener that plays one kind of ability effect,
    /// known by its asset name.
    /// </summary>
    public abstract class AbilityEffectResultTask : EnumItem
    {
        private static AbilityEffectResultTask toadHeroAbiltiyEffectListener59;

        /// <summary>
        /// Null while the ability effect data holds no item of that name.
        /// </summary>
        public static AbilityEffectResultTask ToadHeroAbiltiyEffectListener59
        {
            get
            {
                if (toadHeroAbiltiyEffectListener59 == null)
                {
                    toadHeroAbiltiyEffectListener59 = Enum<AbilityEffectResultTask>.GetEnumItemByName("ToadHeroAbiltiyEffectListener59");
                }
                return toadHeroAbiltiyEffectListener59;
            }
        }

        /// <summary>
        /// Called when a match is set up.
        /// </summary>
        public virtual void Initialize()
        {
        }

        /// <summary>
        /// Called when the match ends.
        /// </summary>
        public virtual void Reset()
        {
        }
    }
}
