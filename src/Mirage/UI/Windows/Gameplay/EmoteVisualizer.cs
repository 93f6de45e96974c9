/*
 * One entry in the emote picker: it shows its item's preview sprite and re-raises pointer down and
 * up as events, which EmoteController uses to tell presses on items apart from presses elsewhere.
 */
using Pelsara.Framework.ResourceAssets.Types;
using Pelsara.Mirage.Graphics.EmoteVisualization;
using Pelsara.Mirage.UI.Visualizers;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
	public class EmoteVisualizer : DataVisualizer<EmoteVisualsDataItem>, IPointerDownHandler, IEventSystemHandler, IPointerUpHandler
	{
		[SerializeField]
		private Image image;

		[SerializeField]
		private Button button;

		public Button Button => button;

		public event Action<PointerEventData> OnPointerDownEvent;

		public event Action<PointerEventData> OnPointerUpEvent;

		protected override void OnDisplay()
		{
			// Loaded with this visualizer as owner; OnReset unloads with the same owner.
			image.sprite = Item.PreviewSprite.Get(this);
		}

		protected override void OnReset()
		{
			image.sprite = null;
			Item.PreviewSprite.Unload(this);
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			// The press is passed on so that EmoteController can keep the picker open when a
			// release follows it.
			this.OnPointerDownEvent.Dispatch(eventData);
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			this.OnPointerUpEvent.Dispatch(eventData);
		}
	}
}
