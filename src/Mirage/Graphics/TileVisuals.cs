using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.UI.Visualizers;

namespace Pelsara.Mirage.Graphics
{
    /// <summary>
    /// Contains all data bindings for visualizing a cell block Tile.
    /// </summary>
    public class TileVisuals : DataVisualizer<Tile>
    {
        /// <summary>
        /// The override is empty, so displaying a tile binds no tile data.
        /// </summary>
        protected override void OnDisplay()
        {

        }
    }
}
