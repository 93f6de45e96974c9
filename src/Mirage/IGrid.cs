using UnityEngine;

namespace Pelsara.Mirage
{
    /// <summary>
    /// Maps board coordinates to positions in the world and in the UI, and back.
    /// </summary>
    public interface IGrid
    {
        Vector3 CoordinatesToWorldPosition(IntVector2 coordinates);

        Vector3 CoordinatesToUIPosition(IntVector2 coordinates);

        IntVector2 WorldPositionToCoordinates(Vector3 worldPosition);
    }
}
