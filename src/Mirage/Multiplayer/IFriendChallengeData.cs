/*
 * A friend challenge: token, friend id and mode string.
 */
namespace Pelsara.Mirage.Multiplayer
{
    public interface IFriendChallengeData
    {
        string Token { get; }
        string FriendUid { get; }
        string Mode { get; }
    }
}
