/*
 * Deeplink activity targets; UNKNOWN is zero, the default for unset values.
 */
namespace Pelsara.Mirage.Deeplink
{
    public enum Activity
    {
        UNKNOWN,
        FRIENDS,
        DECKS
    }
}
