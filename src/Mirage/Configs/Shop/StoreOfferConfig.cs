/*
 * Defines store offers as a ScriptableObject enum asset whose items each pair an inspector-set id
 * with a visuals prefab; no static item lookups are defined.
 */
using Pelsara.Framework.Enums;
using UnityEngine;

namespace Pelsara.Mirage.Configs.Shop
{
	[CreateAssetMenu(menuName = "ScriptableObject/Store Offer Config", fileName = "StoreOfferConfig")]
	public class StoreOfferConfig : Enum<StoreOfferConfigItem>
	{
	}

	public class StoreOfferConfigItem : EnumItem
	{
		[SerializeField]
		private string id;
		public string Id { get { return id; } }

		[SerializeField]
		private GameObject visualsPrefab;
		public GameObject VisualsPrefab { get { return visualsPrefab; } }
	}
}
