/*
 * Shows a target object while a campaign group is not completed, ignoring the group whose id is
 * "testing". The check covers any group when all is set, or only the named group otherwise. It is
 * rerun on window show and focus, and the object is hidden on unfocus.
 */
using Pelsara.Framework.Attributes;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Campaign;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class ShowOnCampaignAvailable : MonoBehaviour, IOnWindowShow, IOnWindowFocus, IOnWindowUnfocus
    {
        private ServiceReference<CampaignService> campaignService;   
        
        /// <summary>
        /// Only consulted when all is false.
        /// </summary>
        [SerializeField] [HideIf("all", true)] 
        private string campaign;
        
        [SerializeField] 
        private bool all = true;
        
        [SerializeField] 
        private GameObject objectToShow;
        
        public void OnWindowShow()
        {
            Display();
        }

        public void OnWindowFocus()
        {
            Display();
        }

        public void OnWindowUnfocus()
        {
            ShowObject(false);
        }

        private void Display()
        {
            bool show = false;
            
            // Stops at the first match. For example, with all set and groups [testing in progress,
            // A completed, B in progress], testing and A are skipped and B shows the object.
            for (int i = 0; i < campaignService.Reference.Groups.Count; i++)
            {
                if (campaignService.Reference.Groups[i].Id != "testing")
                {
                    if (all || (campaignService.Reference.Groups[i].Id == campaign))
                    {
                        if (campaignService.Reference.Groups[i].Progress != Progress.Completed)
                        {
                            show = true;
                            break;
                        }
                    }
                }
            }

            ShowObject(show);
        }

        private void ShowObject(bool show)
        {
            // Compares against activeInHierarchy, so an object inside an inactive parent still
            // gets SetActive(true) when show is true.
            if (objectToShow.activeInHierarchy != show)
            {
                objectToShow.SetActive(show);
            }
        }
    }
}
