/*
 * Sub-prefab wrapper holding an EndScreenAnimatorController instance.
 */
using Pelsara.Framework.SubPrefab;

namespace Pelsara.Mirage.UI.Windows
{
	public class EndScreenAnimatorControllerSubPrefab : SubPrefab<EndScreenAnimatorController>
	{
	}
}
