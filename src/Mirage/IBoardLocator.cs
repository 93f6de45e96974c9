using Pelsara.Mirage.Configs.Players;
using UnityEngine;

namespace Pelsara.Mirage
{
    /// <summary>
    /// Finds where a player's base stands on the board.
    /// </summary>
    public interface IBoardLocator
    {
        Vector3 GetPlayerBasePosition(PlayerType playerType);
    }
}
