/*
 * Defines a league enumeration asset and its items; each item holds inspector-set visuals, a
 * database ID and a localization key prefix. Items build their short and long name keys when Unity
 * enables them, so GetShortName and GetLongName rely on OnEnable having run first. Static
 * properties fetch the LeagueData asset once through EnumRegistry by a fixed key, then look up six
 * league items in it by their own fixed keys, caching each non-null result in a static field.
 */
namespace Pelsara.Mirage.Multiplayer.Ranking
{
    using UnityEngine;
    using Pelsara.Framework.Enums;
    using Pelsara.Framework.Localization.UI;

    /// <summary>
    /// The menu attribute lets the asset be created from Unity's Assets menu; the class only binds
    /// the generic enum base to LeagueDataItem.
    /// </summary>
    [CreateAssetMenu(menuName = "ScriptableObject/League Data", fileName = "LeagueData")]
    public class LeagueData : Enum<LeagueDataItem>
    {
    }

    public class LeagueDataItem : EnumItem
    {
        [SerializeField]
        [Tooltip("The database ID")]
        private string databaseID;

        [SerializeField]
        private string localizationKey;

        [SerializeField]
        private Sprite chestSprite;

        [SerializeField]
        private GameObject chestPrefab;

        [SerializeField]
        private Sprite rankPortrait;

        [SerializeField]
        private Color rankColor;

        [SerializeField]
        private Color rankColorDark;

        /// <summary>
        /// Not serialized; set from localizationKey in OnEnable and unset before that.
        /// </summary>
        private LocalizationKey nameKeyShort;

        private LocalizationKey nameKeyLong;

        public string DatabaseID { get { return this.databaseID; } }

        public Sprite ChestSprite { get { return this.chestSprite; } }

        public GameObject ChestPrefab { get { return this.chestPrefab; } }

        public Sprite RankPortrait { get { return this.rankPortrait; } }

        public Color RankColor { get { return this.rankColor; } }

        public Color RankColorDark { get { return this.rankColorDark; } }

        private void OnEnable()
        {
            // With localizationKey "gold" this builds the keys "gold_name_short" and
            // "gold_name_long".
            this.nameKeyShort = new LocalizationKey(string.Format("{0}_name_short", this.localizationKey));
            this.nameKeyLong = new LocalizationKey(string.Format("{0}_name_long", this.localizationKey));
        }

        public string GetShortName()
        {
            // Calls Localize on every request; the localized text itself is not stored on the
            // item.
            return this.nameKeyShort.Localize();
        }

        public string GetLongName()
        {
            return this.nameKeyLong.Localize();
        }

        private static LeagueData values;

        public static LeagueData Values
        {
            get
            {
                // The lookup repeats on every access while it returns null; a registry entry of
                // another type makes the cast throw InvalidCastException.
                if (LeagueDataItem.values == null)
                    LeagueDataItem.values = (LeagueData)EnumRegistry.GetEnum("7d5ccb7cef524884a830c3cf6b6213b0");
                return LeagueDataItem.values;
            }
        }

        private static LeagueDataItem league1;

        public static LeagueDataItem League1
        {
            get
            {
                // Skips the lookup while Values is null, and a null item result is not cached, so
                // it is retried on the next access. League2 to League6 follow the same pattern
                // with their own keys.
                if (league1 == null && Values != null)
                    league1 = (LeagueDataItem)Values.GetEnumItem("0360c486de4870f49ad150f3c50cfff2");
                return league1;
            }
        }

        private static LeagueDataItem league2;

        public static LeagueDataItem League2
        {
            get
            {
                if (league2 == null && Values != null)
                    league2 = (LeagueDataItem)Values.GetEnumItem("94d18f0b516b17d428d2880523d61fe9");
                return league2;
            }
        }

        private static LeagueDataItem league3;

        public static LeagueDataItem League3
        {
            get
            {
                if (league3 == null && Values != null)
                    league3 = (LeagueDataItem)Values.GetEnumItem("4e9e849cd7a661e4da33dde8f8a35646");
                return league3;
            }
        }

        private static LeagueDataItem league4;

        public static LeagueDataItem League4
        {
            get
            {
                if (league4 == null && Values != null)
                    league4 = (LeagueDataItem)Values.GetEnumItem("c54a218e4ab280541a229545391fc26c");
                return league4;
            }
        }

        private static LeagueDataItem league5;

        public static LeagueDataItem League5
        {
            get
            {
                if (league5 == null && Values != null)
                    league5 = (LeagueDataItem)Values.GetEnumItem("5e00f41b3427dff47b339f690f9defa6");
                return league5;
            }
        }

        private static LeagueDataItem league6;

        public static LeagueDataItem League6
        {
            get
            {
                if (league6 == null && Values != null)
                    league6 = (LeagueDataItem)Values.GetEnumItem("e1fe7dbed681f154f80f314874f6a17c");
                return league6;
            }
        }
    }
}
