/*
 * A board layout asset made in the editor. It holds a width, a depth and a flat array of cells,
 * and callers can look up a cell by grid coordinates or by flat index.
 */
using UnityEngine;

namespace Pelsara.Mirage.Configs.Board {
    
    [CreateAssetMenu(fileName = "new FieldData", menuName = "Mirage/FieldData", order = 1)]
    public class FieldData : ScriptableObject {
        
        [SerializeField]
        private int fieldWidth = 6;
        [SerializeField]
        private int fieldDepth = 6;

        /// <summary>
        /// Sized for the default 6 by 6 board; resizing the board in the editor does not resize
        /// this array.
        /// </summary>
        [SerializeField] private FieldCellData[] cellData = new FieldCellData[36];

        public int FieldWidth => fieldWidth;
        public int FieldDepth => fieldDepth;

        /// <summary>
        /// Row-major lookup: with width 6, coordinates (x=2, y=3) give index 3*6+2 = 20.
        /// </summary>
        public FieldCellData GetCell(IntVector2 coordinates) => GetCell(coordinates.y * fieldWidth + coordinates.x);

        public FieldCellData GetCell(int index)
        {
            // Out-of-range indices give null rather than throwing, so callers must handle a
            // missing cell.
            if (index < 0 || index >= cellData.Length) {
                return null;
            }

            return cellData[index];
        }
    }
}
