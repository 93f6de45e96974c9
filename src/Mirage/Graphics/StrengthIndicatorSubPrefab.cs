using Pelsara.Framework.SubPrefab;

namespace Pelsara.Mirage.Graphics
{
    /// <summary>
    /// Puts a strength indicator under a piece on the board.
    /// </summary>
    public class StrengthIndicatorSubPrefab : SubPrefab<StrengthIndicator>
    {
    }
}
