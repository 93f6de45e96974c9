/*
 * Wraps a SpriteRenderer and remembers its colour at construction. Every tint is applied as
 * original times multiplier, so repeated tints replace each other instead of compounding. Reset
 * restores the original colour.
 */
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
	public class RecolorableSprite
	{
		private SpriteRenderer sprite;
		private Color originalColor;
		
		private Color multipliedColor = Color.white;
		
		public Color Color
		{
			get { return multipliedColor; }
			set 
			{
				multipliedColor = value;
				sprite.color = originalColor * multipliedColor;
			}
		}
		
		public RecolorableSprite(SpriteRenderer sprite)
		{
			this.sprite = sprite;
			originalColor = sprite.color;
		}
		
		public void SetOpacity(float fraction)
		{
			// Only the multiplier's alpha changes. For example, an original alpha of 0.5 with a
			// fraction of 0.5 renders at 0.25.
			Color color = Color;
			color.a = fraction;
			Color = color;
		}

		public void Reset()
		{
			sprite.color = originalColor;
			multipliedColor = Color.white;
		}
	}
}
