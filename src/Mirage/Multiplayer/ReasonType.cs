/*
 * Reason codes with Default at zero, then Conceded and Timeout.
 */
namespace Pelsara.Mirage.Multiplayer
{
    public enum ReasonType
    {
        Default = 0,
        Conceded = 1,
        Timeout = 2
    }
}
