/*
 * Click modes: Anywhere at zero, then Button and Blocking.
 */
namespace Pelsara.Pangaea.Client
{
    public enum MessageClickType
    {
        Anywhere,
        Button,
        Blocking
    }
}
