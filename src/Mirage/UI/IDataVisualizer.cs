/*
 * Visualizer lifecycle of create, display, reset and release steps.
 */
namespace Pelsara.Mirage.UI
{
    public interface IDataVisualizer
    {
        void Create();
        void Display();
        void Reset();
        void Release();
    }
}
