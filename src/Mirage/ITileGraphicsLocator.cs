using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Graphics;

namespace Pelsara.Mirage
{
    /// <summary>
    /// Finds the visuals of a tile and of the building on it.
    /// </summary>
    public interface ITileGraphicsLocator
    {
        TileVisuals GetTileVisuals(Tile tile);

        BuildingVisuals GetBuildingVisuals(Building building);
    }
}
