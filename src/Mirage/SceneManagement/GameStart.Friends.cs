using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Widgets.Generic;
using Pelsara.Mirage.UI.Windows;
using Pelsara.Mirage.UI.Windows.Friends;
using UnityEngine;

namespace Pelsara.Mirage.SceneManagement
{
    public static partial class GameStart
    {
        /// <summary>
        /// The friends window, which the main menu's friends button opens: the list tab with its
        /// row, the add tab with the search, the own id (a tap copies it); on the friends button
        /// the badges of online friends and of requests.
        /// </summary>
        static partial void AddFriendsWindow(GameObject windows)
        {
            FriendsWindow friends = AddWindow<FriendsWindow>(windows, "FriendsWindow", "Background");
            Texts(friends, "playerId");
            friends.transform.Find("playerId").gameObject.AddComponent<CopyFriendIdButton>();
            friends.transform.Find("friendsLayoutGroup").SetParent(friends.transform.Find("mainContent"), false);
            Texts(Prefab(friends.GetComponentInChildren<FriendVisualizer>(true)), "nameLabel", "levelLabel", "statusLabel");
            FriendSearch search = friends.transform.Find("addContent").gameObject.AddComponent<FriendSearch>();
            Texts(search, "friendNameLabel");
            search.transform.Find("addButton").SetParent(search.transform.Find("friendVisualizer"), false);
            GameObject friendsButton = windows.transform.Find("MainMenuWindow/friendsButton").gameObject;
            friendsButton.AddComponent<ShowOnlineFriends>();
            friendsButton.AddComponent<ShowOnInvites>();
        }
    }
}
