/*
 * Player side; None is -1, so LocalPlayer is 0 and RemotePlayer 1.
 */
namespace Pelsara.Mirage.Configs.Players
{
    public enum PlayerType
    {
        None = -1,
        LocalPlayer,
        RemotePlayer
    }
}
