using Pelsara.Framework.Core;
using Pelsara.Framework.UserInterface;
using UnityEngine;

namespace Pelsara.Mirage.UI
{
	/// <summary>
	/// Back-key handler placed inside a window; BackButtonController finds it through
	/// IOnBackButtonPressed.
	/// </summary>
	public class CloseWindowOnBack : MonoBehaviour, IOnBackButtonPressed
	{

		[SerializeField]
		private WindowID targetWindowId; // or just Close Last
		private ServiceLocator.ServiceReference<IWindowService> windowService = new ServiceLocator.ServiceReference<IWindowService>();

		public void OnBackButtonPressed()
		{
			//if Id is null, we want to close the last window
			if (targetWindowId == null)
			{
				windowService.Reference.CloseLast();
			}
			else
			{
				windowService.Reference.Close(targetWindowId);
			}
		}
	}
}
