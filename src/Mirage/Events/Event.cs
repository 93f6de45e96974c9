/*
 * Plain data for one timed event: its id, start and end times, linked shop category and sprite,
 * filled in by EventService.
 */
using System;
using Pelsara.Mirage.IAP;
using UnityEngine;

namespace Pelsara.Mirage.Events
{
	public class Event
	{
		public string Id             { get; set; }
		public DateTime Start        { get; set; }
		public DateTime End          { get; set; }
		public ShopCategory ShopCategory    { get; set; }
		public Sprite Sprite         { get; set; }
	}
}
