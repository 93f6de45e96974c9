/*
 * Holds the serialized settings for one board cell: its cell type and the player who controls it
 * at the start, which defaults to none.
 */
using System;
using Pelsara.Mirage.Configs.Players;
using UnityEngine;

namespace Pelsara.Mirage.Configs.Board {
    [Serializable]
    public class FieldCellData {
        [SerializeField]
        private CellType cellType;

        [SerializeField]
        private PlayerType initialController = PlayerType.None;
        
        public CellType CellType => cellType;
        public PlayerType InitialController => initialController;
        
    }
}
