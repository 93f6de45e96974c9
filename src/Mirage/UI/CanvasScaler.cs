/*
 * Replaces Unity's scale-with-screen-size behaviour so that the whole reference resolution always
 * fits inside the screen. It scales by whichever axis is tighter.
 */
using Pelsara.Mirage.Configs;
using UnityEngine;
using UnityEngine.Events;
using UnityScaler = UnityEngine.UI.CanvasScaler;

namespace Pelsara.Mirage.UI
{
	public class CanvasScaler : UnityScaler
	{
		protected override void HandleScaleWithScreenSize()
		{
			Vector2 screenSize = new Vector2(Screen.width, Screen.height);
			float aspectRatioScaleFactor = GetAspectRatioScaleFactor(screenSize);
			SetScaleFactor(aspectRatioScaleFactor);
			SetReferencePixelsPerUnit(m_ReferencePixelsPerUnit);
		}

		private float GetAspectRatioScaleFactor(Vector2 vector2)
		{
			// If the screen is relatively taller than the reference, width limits the scale;
			// otherwise height does. Pow(2, Log2(r)) is just r: with a 1080x1920 reference on a
			// 720x1280 screen, the ratios are equal, so the height branch gives 1280/1920 ≈ 0.667.
			if (vector2.y / vector2.x > m_ReferenceResolution.y / m_ReferenceResolution.x)
				return Mathf.Pow(2, Mathf.Log(vector2.x / m_ReferenceResolution.x, 2));
			else
				return Mathf.Pow(2, Mathf.Log(vector2.y / m_ReferenceResolution.y, 2));
		}
	}
}
