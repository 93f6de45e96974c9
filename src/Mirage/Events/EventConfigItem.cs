/*
 * Serialized entry that pairs an event id with the sprite used for that event.
 */
using Pelsara.Framework.Enums;
using UnityEngine;

namespace Pelsara.Mirage.Events
{
	public class EventConfigItem: EnumItem
	{
		[SerializeField]
		private string id;

		[SerializeField]
		private Sprite sprite;

		public string Id      => id;
		public Sprite Sprite  => sprite;
	}
}
