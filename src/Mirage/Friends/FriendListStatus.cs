/*
 * Where a friend entry stands in the list; Accepted is zero.
 */
namespace Pelsara.Mirage.Friends
{
    public enum FriendListStatus
    {
        Accepted = 0,
        Pending = 1,
        Request = 2
    }
}
