/*
 * Holds a friend list as a list of IFriendData entries.
 */
using Pelsara.Mirage.Friends;
using System.Collections.Generic;

namespace Pelsara.Mirage.Multiplayer
{
    public interface IFriendListData
    {
        IList<IFriendData> FriendData { get; }
    }
}
