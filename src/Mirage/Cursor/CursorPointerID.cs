/*
 * Defines cursor styles as ScriptableObject enum items, each with a cursor texture and an anchored
 * position, and CursorPointerIDs as their container asset. Static getters fetch the container from
 * EnumRegistry, then named items by key. Each result is cached after its first non-null lookup. If
 * the container cannot be found, every item getter returns null and tries again on the next
 * access.
 */
using UnityEngine;
using Pelsara.Framework.Enums;
namespace Pelsara.Mirage.Cursor
{
	public class CursorPointerID : EnumItem
	{
		[SerializeField]
		private Texture2D cursor;
		[SerializeField]
		private Vector2 anchoredPosition;

		public Texture2D Cursor { get { return cursor; } }
		public Vector2 AnchoredPosition { get { return anchoredPosition; } }

		private static CursorPointerIDs values;
		public static CursorPointerIDs Values
		{
			get
			{
				if (values == null)
					values = (CursorPointerIDs)EnumRegistry.GetEnum("5265cacb5ae56174db22f4e2cf8e1c4c");

				return values;
			}
		}

		private static CursorPointerID pointer;
		public static CursorPointerID Pointer
		{
			get
			{
				// Checking Values first makes a missing container give null instead of a null
				// dereference; a null item stays uncached and is looked up again later.
				if (pointer == null && Values != null)
					pointer = (CursorPointerID)Values.GetEnumItem("0d37a572ccb820642834a178d6303c7b");

				return pointer;
			}
		}

		private static CursorPointerID arrowRight;
		public static CursorPointerID ArrowRight
		{
			get
			{
				if (arrowRight == null && Values != null)
					arrowRight = (CursorPointerID)Values.GetEnumItem("7fb6cdb56ab4cb447a3c5e698c2ab9eb");

				return arrowRight;
			}
		}

		private static CursorPointerID arrowLeft;
		public static CursorPointerID ArrowLeft
		{
			get
			{
				if (arrowLeft == null && Values != null)
					arrowLeft = (CursorPointerID)Values.GetEnumItem("893a26e32110efd4885a5d1e57616c42");

				return arrowLeft;
			}
		}
	}

	[CreateAssetMenu(menuName = "ScriptableObject/CursorPointerIDs", fileName = "CursorPointerIDs")]
	public class CursorPointerIDs : Enum<CursorPointerID>
	{
	}
}
