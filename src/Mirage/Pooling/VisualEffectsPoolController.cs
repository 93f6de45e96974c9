/*
 * Creatable asset controller for visual effects items, looked up by list index or item object.
 */
namespace Pelsara.Mirage.Pooling
{
	[UnityEngine.CreateAssetMenu(menuName = "ScriptableObject/VisualEffectsPoolData", fileName = "VisualEffectsPoolData")]
	public class VisualEffectsPoolController : BaseStormboundPoolController<VisualEffectsPoolDataItem> { }
}
