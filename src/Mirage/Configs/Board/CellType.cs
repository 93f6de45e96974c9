/*
 * Kinds of board cell; Empty is zero, so it is the default value.
 */
namespace Pelsara.Mirage.Configs.Board
{
    public enum CellType
    {
        Empty,
        Default,
        BottomPlayerBase,
        TopPlayerBase
    }
}
