/*
 * A presence change for one user, given by user id and status.
 */
using Pelsara.Mirage.Friends;
namespace Pelsara.Mirage.Multiplayer
{
    public interface IFriendUpdateData
    {
        string UserId { get; }
        FriendAvaiabilityStatus Status { get; }
    }
}
