/*
 * Holds a serialized camera reference and a fullscreen flag, with no behavior.
 */
using UnityEngine;

namespace Pelsara.Mirage.Graphics
{
	public class RenderTextureRefresh : MonoBehaviour
	{
		[SerializeField]
		private UnityEngine.Camera cam;
		private bool fullScreen;
	}
}
