/*
 * Pairs grid pool data keyed by GridVisualsPoolType with an enum-keyed controller that is created
 * from the asset menu.
 */
namespace Pelsara.Mirage.Pooling
{

	public class GridPoolData : BaseStormboundPoolData<GridVisualsPoolType>
	{
	}

	[UnityEngine.CreateAssetMenu(menuName = ("ScriptableObject/GridVisualsPoolData"), fileName = "GridVisualsPoolData")]
	public class GridVisualsPoolController : BaseStormboundPoolController<GridPoolData, GridVisualsPoolType>
	{
	}

}
