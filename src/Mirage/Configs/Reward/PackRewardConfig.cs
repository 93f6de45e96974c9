/*
 * Defines pack rewards as a ScriptableObject enum asset: PackRewardConfig is the container created
 * from the editor menu, and each PackRewardConfigItem pairs an inspector-set id with a reward
 * prefab. Static properties expose known items by fixed registry keys. Each one is fetched on
 * first access and cached in its own static field. Values must resolve before any item can: while
 * it is null every item getter returns null, and a lookup that returns null is not cached, so it
 * is retried on the next access.
 */
using Pelsara.Framework.Enums;
using UnityEngine;

namespace Pelsara.Mirage.Configs.Reward
{
	/// <summary>
	/// Menu path and default file name used to create this container asset in the editor.
	/// </summary>
	[CreateAssetMenu(menuName = "ScriptableObject/Reward Config/Pack", fileName = "PackRewardConfig")]
	public class PackRewardConfig : Enum<PackRewardConfigItem>
	{
	}

	/// <summary>
	/// One reward entry; its fields are serialized so they are set in the inspector and read-only
	/// from code.
	/// </summary>
	public class PackRewardConfigItem : EnumItem
	{
		[SerializeField]
		private string id;
		public string Id { get { return id; } }

		[SerializeField]
		private GameObject rewardPrefab;
		public GameObject RewardPrefab { get { return rewardPrefab; } }

		/// <summary>
		/// Cached container shared by every item getter below.
		/// </summary>
		static PackRewardConfig values;
		/// <summary>
		/// Looks up the container once by its registry key; an explicit cast throws if an asset of
		/// another type is registered under that key.
		/// </summary>
		public static PackRewardConfig Values { get { if (values == null) values = (PackRewardConfig)EnumRegistry.GetEnum("f6d6c87ea7c2d3544b61b7a803506689"); return values; } }
		static PackRewardConfigItem basicBook;
		/// <summary>
		/// Each item getter follows this pattern: it checks Values first, so a missing container
		/// gives null rather than throwing, looks up the item by its own key in that container and
		/// keeps it once found.
		/// </summary>
		public static PackRewardConfigItem BasicBook { get { if (basicBook == null && Values != null) basicBook = (PackRewardConfigItem)Values.GetEnumItem("6a839a01ef85e0448b4430da41816c55"); return basicBook; } }
		static PackRewardConfigItem basicBookUpgraded;
		public static PackRewardConfigItem BasicBookUpgraded { get { if (basicBookUpgraded == null && Values != null) basicBookUpgraded = (PackRewardConfigItem)Values.GetEnumItem("1cbb39a4a13969344acbf24aedab9081"); return basicBookUpgraded; } }
		static PackRewardConfigItem commonBook;
		/// <summary>
		/// Rarity-based books and single cards use the same lazy, cached lookup and differ only in
		/// key and field.
		/// </summary>
		public static PackRewardConfigItem CommonBook { get { if (commonBook == null && Values != null) commonBook = (PackRewardConfigItem)Values.GetEnumItem("7b5d94f3f7f5fd940a1f100eb2154960"); return commonBook; } }
		static PackRewardConfigItem commonCard;
		public static PackRewardConfigItem CommonCard { get { if (commonCard == null && Values != null) commonCard = (PackRewardConfigItem)Values.GetEnumItem("b08551b9ff6d7bc46927e0f327a0ab30"); return commonCard; } }
		static PackRewardConfigItem epicBook;
		public static PackRewardConfigItem EpicBook { get { if (epicBook == null && Values != null) epicBook = (PackRewardConfigItem)Values.GetEnumItem("7382c04b9d36ad84bb8b1e8e358bfc92"); return epicBook; } }
		static PackRewardConfigItem epicCard;
		public static PackRewardConfigItem EpicCard { get { if (epicCard == null && Values != null) epicCard = (PackRewardConfigItem)Values.GetEnumItem("5981818a899ab464ea3900cb27ac1b23"); return epicCard; } }
		static PackRewardConfigItem expansionBookDragonsBig;
		/// <summary>
		/// Expansion items come from the same container; each has its own cache field, so one
		/// failed lookup does not affect the others.
		/// </summary>
		public static PackRewardConfigItem ExpansionBookDragonsBig { get { if (expansionBookDragonsBig == null && Values != null) expansionBookDragonsBig = (PackRewardConfigItem)Values.GetEnumItem("b3ef1c7b01645454e8a689fa1e1c51d8"); return expansionBookDragonsBig; } }
		static PackRewardConfigItem expansionBookDragonsSmall;
		public static PackRewardConfigItem ExpansionBookDragonsSmall { get { if (expansionBookDragonsSmall == null && Values != null) expansionBookDragonsSmall = (PackRewardConfigItem)Values.GetEnumItem("e27c029b2c4f4174da2a02aecffc120f"); return expansionBookDragonsSmall; } }
		static PackRewardConfigItem expansionBookPirates;
		public static PackRewardConfigItem ExpansionBookPirates { get { if (expansionBookPirates == null && Values != null) expansionBookPirates = (PackRewardConfigItem)Values.GetEnumItem("364fa77fc7611da4eaeea40df50bf2f2"); return expansionBookPirates; } }
		static PackRewardConfigItem kingdomBookBesiege;
		/// <summary>
		/// Kingdom books and kingdom decks have one item per kingdom, each cached separately.
		/// </summary>
		public static PackRewardConfigItem KingdomBookBesiege { get { if (kingdomBookBesiege == null && Values != null) kingdomBookBesiege = (PackRewardConfigItem)Values.GetEnumItem("b715b65ddf16e614ba99a9693688080e"); return kingdomBookBesiege; } }
		static PackRewardConfigItem kingdomBookCounter;
		public static PackRewardConfigItem KingdomBookCounter { get { if (kingdomBookCounter == null && Values != null) kingdomBookCounter = (PackRewardConfigItem)Values.GetEnumItem("7f264157ba956624ab45f3f7efac95cf"); return kingdomBookCounter; } }
		static PackRewardConfigItem kingdomBookPreserve;
		public static PackRewardConfigItem KingdomBookPreserve { get { if (kingdomBookPreserve == null && Values != null) kingdomBookPreserve = (PackRewardConfigItem)Values.GetEnumItem("af6f7ffc300abec40949b0aeabd85b6e"); return kingdomBookPreserve; } }
		static PackRewardConfigItem kingdomBookSwarm;
		public static PackRewardConfigItem KingdomBookSwarm { get { if (kingdomBookSwarm == null && Values != null) kingdomBookSwarm = (PackRewardConfigItem)Values.GetEnumItem("9073312cff780eb4e819595592c03fff"); return kingdomBookSwarm; } }
		static PackRewardConfigItem kingdomDeckBesiege;
		public static PackRewardConfigItem KingdomDeckBesiege { get { if (kingdomDeckBesiege == null && Values != null) kingdomDeckBesiege = (PackRewardConfigItem)Values.GetEnumItem("5d9d9f4b966bb874fa052efdd1d062e0"); return kingdomDeckBesiege; } }
		static PackRewardConfigItem kingdomDeckCounter;
		public static PackRewardConfigItem KingdomDeckCounter { get { if (kingdomDeckCounter == null && Values != null) kingdomDeckCounter = (PackRewardConfigItem)Values.GetEnumItem("e510c02f12417834283644c89cdd359f"); return kingdomDeckCounter; } }
		static PackRewardConfigItem kingdomDeckPreserve;
		public static PackRewardConfigItem KingdomDeckPreserve { get { if (kingdomDeckPreserve == null && Values != null) kingdomDeckPreserve = (PackRewardConfigItem)Values.GetEnumItem("8fc298279d4bc934eb0d42be574c2fd9"); return kingdomDeckPreserve; } }
		static PackRewardConfigItem kingdomDeckSwarm;
		public static PackRewardConfigItem KingdomDeckSwarm { get { if (kingdomDeckSwarm == null && Values != null) kingdomDeckSwarm = (PackRewardConfigItem)Values.GetEnumItem("c7eeb7ba83a3bd847a4c03f64e5c0955"); return kingdomDeckSwarm; } }
		static PackRewardConfigItem legendaryCard;
		/// <summary>
		/// A null from GetEnumItem stays uncached, so a later access tries the lookup again.
		/// </summary>
		public static PackRewardConfigItem LegendaryCard { get { if (legendaryCard == null && Values != null) legendaryCard = (PackRewardConfigItem)Values.GetEnumItem("28fa053e51d500b43b57622ccaee05d9"); return legendaryCard; } }
		static PackRewardConfigItem rareBook;
		public static PackRewardConfigItem RareBook { get { if (rareBook == null && Values != null) rareBook = (PackRewardConfigItem)Values.GetEnumItem("f30e52a595e3b3146867f685ca0b38b4"); return rareBook; } }
		static PackRewardConfigItem rareCard;
		public static PackRewardConfigItem RareCard { get { if (rareCard == null && Values != null) rareCard = (PackRewardConfigItem)Values.GetEnumItem("9dc68def54aabd44bb06b02a91ab89e1"); return rareCard; } }
	}
}
