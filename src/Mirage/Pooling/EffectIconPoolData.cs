/*
 * Declares the effect-icon pool controller asset and its item type, whose static properties give
 * code named access to specific items. Values resolves the controller from EnumRegistry by a fixed
 * key and caches it. Each item property looks itself up in that controller by its own key and
 * caches the result. Only non-null results are kept, so a failed lookup is tried again on the next
 * access.
 */
namespace Pelsara.Mirage.Pooling
{
	[UnityEngine.CreateAssetMenu(menuName = ("ScriptableObject/EffectIconPoolData"), fileName = "EffectIconPoolData")]
	public class EffectIconPoolController : BaseStormboundPoolController<EffectIconPoolDataItem>
	{
	}

	public class EffectIconPoolDataItem : BaseStormboundPoolData
	{
		private static EffectIconPoolController values;
		public static EffectIconPoolController Values
		{
			get
			{
				if (values == null)
				{
					// The direct cast passes null through but throws if the registry returns a
					// different type.
					values = (EffectIconPoolController)Pelsara.Framework.Enums.EnumRegistry.GetEnum("a9a8f45a571bf854aa52a105cd736d58");
				}
				return values;
			}
		}

		private static EffectIconPoolDataItem destroy;
		public static EffectIconPoolDataItem Destroy
		{
			get
			{
				// The Values check makes the item return null, rather than throw, while the
				// controller cannot be found.
				if (destroy == null && Values != null)
				{
					destroy = (EffectIconPoolDataItem)Values.GetEnumItem("98d652a9add62a1468375ed8ef7c8d52");
				}
				return destroy;
			}
		}

		private static EffectIconPoolDataItem damage;
		public static EffectIconPoolDataItem Damage
		{
			get
			{
				if (damage == null && Values != null)
				{
					damage = (EffectIconPoolDataItem)Values.GetEnumItem("70de52e0304e3be48b8d9d6539dafd4d");
				}
				return damage;
			}
		}

		private static EffectIconPoolDataItem heal;
		public static EffectIconPoolDataItem Heal
		{
			get
			{
				if (heal == null && Values != null)
				{
					heal = (EffectIconPoolDataItem)Values.GetEnumItem("93700b556ce04c544bef2cc48899bf7d");
				}
				return heal;
			}
		}

	}
}
