/*
 * Tints every SpriteRenderer under this object by one shared colour, multiplying it with each
 * sprite's colour captured at Start, so repeated changes never compound.
 */
using UnityEngine;

namespace Pelsara.Mirage.UI.Scene
{
	public class SpriteColorGroup : MonoBehaviour
	{
		[SerializeField]
		private Color multipliedColor = new Color(1f, 1f, 1f, 1f);

		private SpriteColorData[] sprites;

		public Color MultipliedColor {
			get{return multipliedColor;}
		}

		private void Start()
		{
			SpriteRenderer[] componentsInChildren = GetComponentsInChildren<SpriteRenderer>();
			sprites = new SpriteColorData[componentsInChildren.Length];
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				sprites[i].sprite = componentsInChildren[i];
				sprites[i].originalColor = sprites[i].sprite.color;
			}
			ApplyColor();
		}

		private void ApplyColor()
		{
			for (int i = 0; i < sprites.Length; i++)
			{
				// Colour multiplication is per channel, so white with alpha 0.5 halves each
				// sprite's own alpha.
				sprites[i].sprite.color = multipliedColor * sprites[i].originalColor;
			}
		}

		public void SetColor(Color color)
		{
			multipliedColor = color;
			ApplyColor();
		}

		public void SetAlpha(float alpha)
		{
			// Only the alpha changes, and the RGB tint set earlier stays.
			multipliedColor.a = alpha;
			ApplyColor();
		}

		private struct SpriteColorData
		{
			public SpriteRenderer sprite;
			public Color originalColor;
		}
	}
}
