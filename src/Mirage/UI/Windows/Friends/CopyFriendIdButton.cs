/*
 * Copies the local user's ID, read through the user data service, to the clipboard via
 * NativeMethods when this UI object is clicked; pointer-down is accepted but does nothing.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Multiplayer;
using UnityEngine;
using UnityEngine.EventSystems;
using Opencoding.Console;

namespace Pelsara.Mirage.UI.Windows.Friends
{
	public class CopyFriendIdButton : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
	{
		private ServiceReference<UserDataService> userdataService;
		public void OnPointerDown(PointerEventData eventData) { }

		public void OnPointerClick(PointerEventData eventData)
		{
			CopyFriendId();
		}

		private void CopyFriendId()
		{
			NativeMethods.CopyTextToClipboard(userdataService.Reference.UserData.UserID);
		}
	}
}
