/*
 * On window show, sets the target active to match QuestService.HasNotification. Nothing here
 * updates it while the window stays open.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Quest;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class ShowOnQuestNotification : MonoBehaviour, IOnWindowShow
    {
        private ServiceReference<QuestService> questService;

		[SerializeField]
		private GameObject objectToShow;
		
		public void OnWindowShow()
        {
            objectToShow.SetActive(questService.Reference.HasNotification);
		}
    }
}
