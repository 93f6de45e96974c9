/*
 * Config enum item pairing a quest visual's background prefab with a progress color, plus static
 * accessors for the enum and its five known items. Each accessor looks up its entry by a fixed key
 * on first access and caches it. While Values is null, the item accessors return null and try
 * again on the next call.
 */
namespace Pelsara.Mirage.Quest
{
	using Pelsara.Framework.Enums;

	using UnityEngine;

	public class QuestVisualizerConfigItem : EnumItem
	{
		[SerializeField]
		private GameObject background;
		[SerializeField]
		private Color      progressColor;

		public GameObject Background   => this.background;
		public Color      ProgressColor => this.progressColor;

		private static QuestVisualizerConfig values;
		public static QuestVisualizerConfig Values
		{
			get
			{
				if (values == null)
				{
					// Caching holds only once the lookup is non-null; a null result is looked up
					// again next time.
					values = (QuestVisualizerConfig)EnumRegistry.GetEnum("2e561fe192fccd6498dcc4e8f82e4369");
				}

				return values;
			}
		}

		private static QuestVisualizerConfigItem empty;
		public static QuestVisualizerConfigItem Empty
		{
			get
			{
				// Every item getter below follows this pattern: fetch once through Values, then
				// reuse the cached item.
				if (empty == null && Values != null)
				{
					empty = (QuestVisualizerConfigItem)Values.GetEnumItem("6ce288438fc1e9240be436d2e63acef7");
				}

				return empty;
			}
		}
		private static QuestVisualizerConfigItem simple;
		public static QuestVisualizerConfigItem Simple
		{
			get
			{
				if (simple == null && Values != null)
				{
					simple = (QuestVisualizerConfigItem)Values.GetEnumItem("357595bb6d701d849b1e09aaabfb2aeb");
				}

				return simple;
			}
		}
		private static QuestVisualizerConfigItem regular;
		public static QuestVisualizerConfigItem Regular
		{
			get
			{
				if (regular == null && Values != null)
				{
					regular = (QuestVisualizerConfigItem)Values.GetEnumItem("3a7953e03370896448b93f193c36650f");
				}

				return regular;
			}
		}
		private static QuestVisualizerConfigItem hard;
		public static QuestVisualizerConfigItem Hard
		{
			get
			{
				if (hard == null && Values != null)
				{
					hard = (QuestVisualizerConfigItem)Values.GetEnumItem("d4fe67019a1aae441ac2b746c1682140");
				}

				return hard;
			}
		}
		private static QuestVisualizerConfigItem unique;
		public static QuestVisualizerConfigItem Unique
		{
			get
			{
				if (unique == null && Values != null)
				{
					unique = (QuestVisualizerConfigItem)Values.GetEnumItem("8b4fab105b9efa5459d992dfbd5fa089");
				}

				return unique;
			}
		}
	}
}
