/*
 * A friend's answer to a challenge, including whether it was cancelled.
 */
namespace Pelsara.Mirage.Multiplayer
{
    public interface IChallengeResponseData
    {
        string FriendUid { get; }
        bool Cancelled { get; } 
    }
}
