/*
 * Holds a board's tiles twice: in insertion order for index access, and keyed by coordinates for
 * lookup. Width, height and id are stored as given and never checked against the tiles.
 */
using System.Collections.Generic;

using Pelsara.Mirage.Client.Board;


namespace Pelsara.Mirage.Client {
    public class GameBoard {
        public int Count {
            get {
                return tiles.Count;
            }
        }

        public Tile this[int index] {
            get {
                return tiles[index];
            }
        }

        public int Width {
            get {
                return width;
            }
        }

        public int Height {
            get {
                return height;
            }
        }

        public string BoardId {
            get {
                return boardId;
            }
        }


        private int width;

        private int height;

        private string boardId;


        private List<Tile> tiles = new List<Tile>();

        private Dictionary<IntVector2, Tile> tilesByLocation = new Dictionary<IntVector2, Tile>();


        public GameBoard(int width, int height, string boardId) {
            this.width   = width;
            this.height  = height;
            this.boardId = boardId;
        }


        /// <summary>
        /// A second tile at the same coordinates stays in the list, so Count includes both, but it
        /// replaces the first in the lookup.
        /// </summary>
        public void AddTile(Tile tile) {
            tiles.Add(tile);

            tilesByLocation[tile.Coordinates] = tile;
        }

        /// <summary>
        /// Returns null for coordinates that have no tile.
        /// </summary>
        public Tile GetTile(IntVector2 coordinates) {
            Tile tile;

            return tilesByLocation.TryGetValue(coordinates, out tile) ? tile : null;
        }
    }
}
