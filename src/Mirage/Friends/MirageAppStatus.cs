namespace Pelsara.Mirage.Friends
{
    /// <summary>
    /// Where a player is in the app, as the availability a friend sees: in the menu the player is
    /// Available, the lowest online state.
    /// </summary>
    public static class MirageAppStatus
    {
        public const FriendAvaiabilityStatus Menu = FriendAvaiabilityStatus.Available;
    }
}
