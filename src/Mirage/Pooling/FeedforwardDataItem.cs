/*
 * Pairs a feedforward pool item keyed by FeedforwardVisualsPoolType with an enum-keyed controller
 * that is created from the asset menu.
 */
namespace Pelsara.Mirage.Pooling
{

	public class FeedforwardDataItem : BaseStormboundPoolData<FeedforwardVisualsPoolType>
	{
	}

	[UnityEngine.CreateAssetMenu(menuName = ("ScriptableObject/FeedforwardPoolData"), fileName = "FeedForwardData")]
	public class FeedforwardVisualsPoolController : BaseStormboundPoolController<FeedforwardDataItem, FeedforwardVisualsPoolType>
	{
	}



}
