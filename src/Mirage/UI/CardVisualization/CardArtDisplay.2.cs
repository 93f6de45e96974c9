/*
 * Concrete art display for items that are already cards; ConvertItem returns the bound item
 * unchanged.
 */
namespace Pelsara.Mirage.UI.CardVisualization
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using Visualizers;

    using Item = Visualizers.IVisualizableAsCard;

    public class CardArtDisplay : CardArtDisplay<Item>
	{
		#region Converter

		public override Item ConvertItem() => Item;

		#endregion
	}
}
