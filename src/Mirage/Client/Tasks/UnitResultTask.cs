/*
 * Adds unit handling to the tile-object task. Initialization fetches the unit's visuals, and the
 * hard cast in the unit property throws if the stored object is not a Unit.
 */
using UnityEngine;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Graphics;

namespace Pelsara.Mirage.Client.Tasks
{
	public class UnitResultTask : TileObjectResultTask
	{
		protected ServiceReference<VisualsManager> visualsManager;

		protected Unit unit { get { return (Unit) tileObject; } }
		protected UnitVisuals unitVisuals;

		protected override void OnInitialize ()
		{
			base.OnInitialize ();

            unitVisuals = visualsManager.Reference.GetUnitVisuals(unit);
		}

		/// <summary>
		/// Overloads the base check for IUnitResult and compares the result's Unit with this task's
		/// unit.
		/// </summary>
		protected bool IsResultForMe(IUnitResult gameResult)
		{
			return gameResult.Unit == unit;
		}
	}
}
