/*
 * Holds a chest's visual id, two string-to-count dictionaries for content and wildcards, and an
 * ad-upgrade flag, all fixed at construction.
 */
using System.Collections.Generic;

namespace Pelsara.Mirage.Multiplayer
{
	public class ChestData
	{
		private string visualId;

		private Dictionary<string, int> content;

		private Dictionary<string, int> wildcards;

		private bool hasAdUpgrade;

		public string VisualId => visualId;

		public Dictionary<string, int> Content => content;

		public Dictionary<string, int> Wildcards => wildcards;

		public bool HasAdUpgrade => hasAdUpgrade;

		public ChestData(string visualId, Dictionary<string, int> content, Dictionary<string, int> wildcards, bool hasAdUpgrade)
		{
			this.visualId = visualId;
			// The dictionaries are stored by reference, so later changes the caller makes to them
			// show through Content and Wildcards.
			this.content = content;
			this.wildcards = wildcards;
			this.hasAdUpgrade = hasAdUpgrade;
		}
	}
}
