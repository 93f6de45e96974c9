using UnityEngine;

namespace Pelsara.Mirage.UI.Visualizers
{
    /// <summary>
    /// Wrap around a contextual visualizers
    /// Perform a specific function and hide the type
    /// </summary>
    public class VisualizerWrapper : IVisualizerWrapper
    {
        /// <summary>
        /// Pointer to the visualizer
        /// Use to contextually interact with the visualizer
        /// </summary>
        private IDataVisualizer visualizer;

        /// <summary>
        /// Wrap around the visualizer
        /// </summary>
        /// <param name="visualizer">Visualizer to wrap</param>
        public VisualizerWrapper(IDataVisualizer visualizer)
        {
            // Wraps visualizers with no data type; they take part in the lifecycle but never
            // receive data.
            this.visualizer = visualizer;
        }

        /// <summary>
        /// Create the visualizer
        /// </summary>
        public void Create()
        {
            visualizer.Create();
        }

        /// <summary>
        /// Initialize the visualizer
        /// </summary>
        /// <param name="data">Data used to create the visualizer</param>
        public void Initialize(object data)
        {

        }

        /// <summary>
        /// Display the visualizer
        /// </summary>
        public void Display()
        {
            visualizer.Display();
        }

        /// <summary>
        /// Reset the visualizer
        /// </summary>
        public void Reset()
        {
            visualizer.Reset();
        }

        /// <summary>
        /// Release the visualizer
        /// </summary>
        public void Release()
        {
            visualizer.Release();
        }
    }
    /// <summary>
    /// Wrap around a contextual visualizers
    /// Perform a specific function and hide the type
    /// Any contextual calls will be type safe
    /// </summary>
    /// <typeparam name="TVisualizerData">Visualizer class type</typeparam>
    public class VisualizerWrapper<TVisualizerData> : IVisualizerWrapper
    {
        /// <summary>
        /// Pointer to the visualizer
        /// Use to contextually interact with the visualizer
        /// </summary>
        private IDataVisualizer<TVisualizerData> visualizer;

        /// <summary>
        /// Wrap around the visualizer
        /// </summary>
        /// <param name="visualizer">Visualizer to wrap</param>
        public VisualizerWrapper(IDataVisualizer<TVisualizerData> visualizer)
        {
            this.visualizer = visualizer;
        }

        /// <summary>
        /// Create the visualizer
        /// </summary>
        public void Create()
        {
            visualizer.Create();
        }

        /// <summary>
        /// Initialize the visualizer
        /// </summary>
        /// <param name="data">Data used to create the visualizer</param>
        public void Initialize(object data)
        {
            // The cast throws if data is not a TVisualizerData; the owning visualizer only calls
            // this for keys its item type matches.
            visualizer.Initialize((TVisualizerData)data);
        }

        /// <summary>
        /// Display the visualizer
        /// </summary>
        public void Display()
        {
            visualizer.Display();
        }

        /// <summary>
        /// Reset the visualizer
        /// </summary>
        public void Reset()
        {
            visualizer.Reset();
        }

        /// <summary>
        /// Release the visualizer
        /// </summary>
        public void Release()
        {
            visualizer.Release();
        }
    }
}
