/*
 * Friend presence states; Unknown is -1 and Offline is the zero default.
 */
namespace Pelsara.Mirage.Friends
{
    public enum FriendAvaiabilityStatus
    {
        Unknown = -1,
        Offline = 0,
        Available = 1,
        Unavailable = 2,
        InMatch = 3
    }
}
