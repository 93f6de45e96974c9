/*
 * Untyped visualizer lifecycle whose Initialize takes its data as object.
 */
namespace Pelsara.Mirage.UI.Visualizers
{
    public interface IVisualizerWrapper
    {
        void Create();
        void Initialize(object data);
        void Display();
        void Reset();
        void Release();
    }
}
