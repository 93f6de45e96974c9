/*
 * Treats the Standalone and WebGL platform IDs from the window service as desktop, and every other
 * ID as not desktop.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;

namespace Pelsara.Mirage.Graphics
{
	public class PlatformService
	{
		protected ServiceReference<IWindowService> windowService;

		public bool IsDesktop
		{
			get
			{
				var id = this.windowService.Reference.GetPlatformID();
				return id == PlatformID.Standalone || id == PlatformID.WebGL;
			}
		}
	}
}
