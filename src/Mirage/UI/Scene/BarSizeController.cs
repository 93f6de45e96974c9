/*
 * Sets a bar's length by moving its top piece to height size and stretching the middle piece's y
 * scale to the same value.
 */
using UnityEngine;

namespace Pelsara.Mirage.UI.Scene
{
	public class BarSizeController : MonoBehaviour
	{
		[SerializeField]
		private Transform top;

		[SerializeField]
		private Transform middle;

		public void SetSize(int size)
		{
			Vector3 localPosition = top.transform.localPosition;
			localPosition.y = size;
			top.transform.localPosition = localPosition;
			Vector3 localScale = middle.transform.localScale;
			localScale.y = size;
			middle.transform.localScale = localScale;
		}
	}
}
