using UnityEngine;

namespace Pelsara.Mirage.UI
{
	/// <summary>
	/// A product's guaranteed drops in its info panel.
	/// </summary>
	public class GuaranteedDropsDisplay : MonoBehaviour
	{
	}
}
