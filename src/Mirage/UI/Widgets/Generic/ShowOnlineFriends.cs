/*
 * Shows a count badge for friends whose availability status is Menu or higher. The count updates
 * on window show and on each FriendsListUpdated until window hide unsubscribes.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Friends;
using UnityEngine;
using TMPro;
using System;
using System.Linq;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class ShowOnlineFriends : MonoBehaviour, IOnWindowShow, IOnWindowHide
    {
        private ServiceReference<FriendsService> friendsService;   
        
        [SerializeField] 
        private GameObject objectToShow;
        
        [SerializeField] 
        private TextMeshProUGUI label;
        
        public void OnWindowShow()
        {
            OnFriendsListUpdated();
            friendsService.Reference.FriendsListUpdated += OnFriendsListUpdated;
        }

        public void OnWindowHide()
        {
            friendsService.Reference.FriendsListUpdated -= OnFriendsListUpdated;
        }

        private void OnFriendsListUpdated()
        {
            // The >= compares the enum's underlying values, so every status declared with a value
            // at or above Menu counts as online.
            Func<IFriendData, bool> onlineFriends = delegate(IFriendData friend) { return friend.AvailabilityStatus >= MirageAppStatus.Menu; };
            
            ShowObject(friendsService.Reference.Friends.Count(onlineFriends));
        }

        private void ShowObject(int amount)
        {
            // Zero hides the object. Any positive count shows it.
            bool show = amount > 0;
            
            if (objectToShow.activeInHierarchy != show)
            {
                objectToShow.SetActive(show);
            }

            // The label is written even when hidden; zero friends writes "0".
            label.text = amount.ToString();
        }
    }
}
