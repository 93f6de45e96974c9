/*
 * Declares the UI pool controller asset and its item type. Static properties resolve the
 * controller and two named items lazily and cache them. Values fetches the controller from
 * EnumRegistry by a fixed key. PageView and CollectionPage look themselves up in that controller
 * by their own keys. Each property keeps only a non-null result and retries on the next access
 * otherwise.
 */
using Pelsara.Framework.Enums;
using UnityEngine;

namespace Pelsara.Mirage.Pooling
{
	[UnityEngine.CreateAssetMenu(menuName = "ScriptableObject/UIPoolData", fileName = "UIPoolData")]
	public class UIPoolController : BaseStormboundPoolController<UIPoolDataItem> { }

	public class UIPoolDataItem : BaseStormboundPoolData
	{
		private static UIPoolController values;
		public static UIPoolController Values
		{
			get
			{
				if (values == null)
				{
					// The cast throws if the registry returns a different type, while a null
					// result stays uncached.
					values = (UIPoolController)EnumRegistry.GetEnum("2ae4568ed2046724fb9b39ee0db341ac");
				}
				return values;
			}
		}

		private static UIPoolDataItem pageView;
		public static UIPoolDataItem PageView
		{
			get
			{
				// Without a controller, these item properties return null rather than throwing.
				if (pageView == null && Values != null)
				{
					pageView = (UIPoolDataItem)Values.GetEnumItem("2728bf75ad333bf4dbee8bac3f856056");
				}
				return pageView;
			}
		}

		private static UIPoolDataItem collectionPage;
		public static UIPoolDataItem CollectionPage
		{
			get
			{
				if (collectionPage == null && Values != null)
				{
					collectionPage = (UIPoolDataItem)Values.GetEnumItem("9687c0d52a7c83e44a651cbd4e373ceb");
				}
				return collectionPage;
			}
		}
	}
}
