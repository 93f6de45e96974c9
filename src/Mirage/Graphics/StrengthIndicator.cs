using DG.Tweening;
using Pelsara.Mirage.Configs.Players;
using UnityEngine;

namespace Pelsara.Mirage.Graphics
{
    /// <summary>
    /// Shows a piece's strength in its owner's colour and follows the piece across the board.
    /// </summary>
    public class StrengthIndicator : MonoBehaviour
    {
        [SerializeField]
        private TextMesh label;
        [SerializeField]
        private Color localPlayerColor = Color.white;
        [SerializeField]
        private Color remotePlayerColor = Color.red;

        private int minStrengthValue;

        /// <summary>
        /// A value below the minimum shows the minimum.
        /// </summary>
        public void SetStrengthValue(int strength)
        {
            label.text = Mathf.Max(strength, minStrengthValue).ToString();
        }

        public void SetMinStrengthValue(int minStrength)
        {
            minStrengthValue = minStrength;
        }

        /// <summary>
        /// Any player type other than RemotePlayer gets the local colour.
        /// </summary>
        public void SetPlayerSide(PlayerType playerType)
        {
            label.color = playerType == PlayerType.RemotePlayer ? remotePlayerColor : localPlayerColor;
        }

        /// <summary>
        /// Moves at the given speed in units per second, so it keeps up with the piece it shows.
        /// </summary>
        public void UpdatePosition(Vector3 position, float speed)
        {
            transform.DOMove(position, Vector3.Distance(transform.position, position) / speed);
        }
    }
}
