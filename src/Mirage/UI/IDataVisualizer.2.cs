/*
 * Typed visualizer that adds an Initialize step taking its data item.
 */
namespace Pelsara.Mirage.UI
{
	public interface IDataVisualizer<T> : IDataVisualizer
	{
		void Initialize(T item);
	}
}
