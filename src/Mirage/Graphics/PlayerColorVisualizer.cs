/*
 * Sets one material on every listed renderer by player side: RemotePlayer gets
 * remotePlayerMaterial, any other player type gets localPlayerMaterial.
 */
using UnityEngine;
using Pelsara.Mirage.Configs.Players;

namespace Pelsara.Mirage.Graphics
{
	public class PlayerColorVisualizer : MonoBehaviour
	{
		[SerializeField]
        private Material localPlayerMaterial;

        [SerializeField]
        private Material remotePlayerMaterial;

        [SerializeField]
        private Renderer[] renderers;

        public void SetPlayerColor(PlayerType playerType)
        {
            Material mat = localPlayerMaterial;
            if (playerType == PlayerType.RemotePlayer)
                mat = remotePlayerMaterial;

            for (var i = 0; i < renderers.Length; i++)
                renderers[i].material = mat;
        }
	}
}
