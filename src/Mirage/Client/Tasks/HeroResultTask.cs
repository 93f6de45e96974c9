/*
 * Adds hero handling to the tile-object task. After the base initialization stores the object, it
 * fetches that hero's visuals from the visuals manager. The hero property is a hard cast, so it
 * throws if the stored object is not a Hero.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs;

namespace Pelsara.Mirage.Client.Tasks
{
	public class HeroResultTask : TileObjectResultTask
	{
		protected ServiceReference<VisualsManager> visualsManager;

		protected Hero hero { get { return (Hero) tileObject; } }
		protected HeroVisuals heroVisuals;

		protected override void OnInitialize ()
		{
			base.OnInitialize ();

            heroVisuals = visualsManager.Reference.GetHeroVisuals(hero);
		}
	}
}
