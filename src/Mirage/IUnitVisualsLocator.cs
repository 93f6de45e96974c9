using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Graphics;

namespace Pelsara.Mirage
{
    /// <summary>
    /// Finds the visuals of a unit or hero on the board.
    /// </summary>
    public interface IUnitVisualsLocator
    {
        UnitVisuals GetUnitVisuals(Unit unit);

        HeroVisuals GetHeroVisuals(Hero hero);
    }
}
