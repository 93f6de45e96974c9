/*
 * Shows a target object while the friends list holds at least one entry with status Request. It
 * checks once on window show, then on every FriendsListUpdated until window hide unsubscribes.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Friends;
using UnityEngine;
using TMPro;
using System.Linq;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class ShowOnInvites : MonoBehaviour, IOnWindowShow, IOnWindowHide
    {
        private ServiceReference<FriendsService> friendsService;   
        
        [SerializeField] 
        private GameObject objectToShow;
        
        public void OnWindowShow()
        {
            // Runs once before subscribing, so the state is right even if no update event arrives.
            OnFriendsListUpdated();
            friendsService.Reference.FriendsListUpdated += OnFriendsListUpdated;
        }

        public void OnWindowHide()
        {
            // Pairs with the subscription in OnWindowShow, so updates stop reaching this widget
            // once the window is hidden.
            friendsService.Reference.FriendsListUpdated -= OnFriendsListUpdated;
        }

        private void OnFriendsListUpdated()
        {  
            ShowObject(friendsService.Reference.Friends.FirstOrDefault(f => f.ListStatus == FriendListStatus.Request) != null);
        }

        private void ShowObject(bool show)
        {
            if (objectToShow.activeInHierarchy != show)
            {
                objectToShow.SetActive(show);
            }
        }
    }
}
