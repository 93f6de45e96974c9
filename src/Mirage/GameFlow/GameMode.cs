/*
 * Top-level play modes; Campaign is zero, the default value.
 */
namespace Pelsara.Mirage.GameFlow
{
    public enum GameMode
    {
        Campaign,
        Battle,
    }
}
