/*
 * Read-only view of one friend entry: identity, level, presence and list standing.
 */
namespace Pelsara.Mirage.Friends
{
    public interface IFriendData
    {
        string UserId { get; }
        string Name { get; }
        int Level { get; }
        FriendAvaiabilityStatus AvailabilityStatus { get; }
        FriendListStatus ListStatus { get; }
    }
}
