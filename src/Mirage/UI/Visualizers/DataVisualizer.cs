/*
 * Base for components that show one data item and pass it on to nested visualizers. Create walks
 * the child hierarchy, wraps each nested IDataVisualizer, and groups the wrappers by the item type
 * its visualizer accepts. Initialize and Display then reach only the groups whose type fits the
 * current item, while Reset and Release reach every group. Create has to run before the other
 * calls, since they only walk the groups it built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelsara.Mirage.UI.Visualizers
{
    public abstract class DataVisualizer<T> : MonoBehaviour, IDataVisualizer<T>
    {
        /// <summary>
        /// Class used for the NoType
        /// </summary>
        private class NoType { }

        /// <summary>
        /// NoType type instance
        /// </summary>
        private System.Type noTypeType;

        /// <summary>
        /// NoType type
        /// </summary>
        private System.Type NoTypeType => noTypeType ?? (noTypeType = typeof(NoType));

        /// <summary>
        /// Lookup of all child visualizers sorted by the type
        /// </summary>
        private Dictionary<Type, List<IVisualizerWrapper>> childVisualizersPerType = new Dictionary<Type, List<IVisualizerWrapper>>();

        /// <summary>
        /// Update visualized item
        /// </summary>
        public T Item { get; private set; }

        /// <summary>
        /// Type of the visualized item
        /// </summary>
        private Type itemType;

        /// <summary>
        /// Create the visualizer
        /// </summary>
        public void Create()
        {
            // Clearing first lets Create run again without wrapping the same children twice.
            childVisualizersPerType.Clear();

            // Declared as null first so the lambda can call itself for nested transforms.
            System.Action<Transform> setupChildVisualizers = null;
            setupChildVisualizers = (parentTransform) =>
            {
                var dataVisualizerType = typeof(VisualizerWrapper<>);
                var visualizerType = typeof(IDataVisualizer);
                for (int i = 0; i < parentTransform.childCount; ++i)
                {
                    var child = parentTransform.GetChild(i);

                    var visualizers = child.GetComponents<IDataVisualizer>();

                    // Only children without a visualizer are searched deeper; a child that has one
                    // builds its own subtree when its wrapper's Create runs.
                    if (visualizers.Length == 0)
                    {
                        setupChildVisualizers(child);
                        continue;
                    }

                    for (int j = 0; j < visualizers.Length; ++j)
                    {
                        var visualizerTypeToItemTypeMap = visualizers[j].GetType();

                        // Check the hierarchy if the visualizer is not actually contextual
                        if (visualizerTypeToItemTypeMap == typeof(AnimateOnDisplay))
                        {
                            Debug.Log("Animate on display");
                        }

                        // Climbs to the highest base type that still implements IDataVisualizer.
                        // For a subclass of DataVisualizer<In, Out> the chain runs subclass,
                        // DataVisualizer<In, Out>, DataVisualizer<In>, and stops there because
                        // MonoBehaviour does not implement the interface, so the key is In.
                        while (visualizerTypeToItemTypeMap.BaseType != null && visualizerType.IsAssignableFrom(visualizerTypeToItemTypeMap.BaseType))
                        {
                            visualizerTypeToItemTypeMap = visualizerTypeToItemTypeMap.BaseType;
                        }

                        if (visualizerTypeToItemTypeMap == null)
                        {
                            break;
                        }

                        var arguments = visualizerTypeToItemTypeMap.GetGenericArguments();
                        // A type with no generic argument is filed under NoType, and those
                        // wrappers run for every item.
                        visualizerTypeToItemTypeMap = arguments.Length == 0 ? NoTypeType : arguments[0];

                        if (!childVisualizersPerType.TryGetValue(visualizerTypeToItemTypeMap, out var wrappers))
                        {
                            wrappers = new List<IVisualizerWrapper>();
                            childVisualizersPerType[visualizerTypeToItemTypeMap] = wrappers;
                        }

                        IVisualizerWrapper wrapper;
                        if (visualizerTypeToItemTypeMap == NoTypeType)
                        {
                            wrapper = new VisualizerWrapper(visualizers[j]);
                        }
                        else
                        {
                            // Builds a VisualizerWrapper<T> for the found item type so Initialize
                            // can cast the item to it.
                            wrapper = Activator.CreateInstance(dataVisualizerType.MakeGenericType(visualizerTypeToItemTypeMap), visualizers[j]) as IVisualizerWrapper;
                        }

                        wrappers.Add(wrapper);

                        wrapper.Create();
                    }
                }
            };

            // OnCreate runs before any child's Create, so anything a subclass collects here is
            // ready before the children are built.
            OnCreate();

            setupChildVisualizers(transform);
        }

        protected virtual void OnCreate() { }

        /// <summary>
        /// Initialize the visualizer
        /// </summary>
        /// <param name="item">Item to use to display the thing</param>
        /// <remarks>Can set the labels to what the visualizer provides</remarks>
        public void Initialize(T item)
        {
            Item = item;
            // With a null item itemType stays null, IsAssignableFrom(null) is false, and only
            // NoType wrappers are reached.
            itemType = item == null ? null : item.GetType();

            OnInitialize(item);

            foreach (var visualizerType in childVisualizersPerType.Keys)
            {
                // A group is used only if the item's runtime type is assignable to its key: an
                // item implementing IVisualizableAsCard reaches children keyed by that interface
                // and skips groups whose type it does not match.
                if (visualizerType == NoTypeType || visualizerType.IsAssignableFrom(itemType))
                {
                    foreach (var visualizerWrapper in childVisualizersPerType[visualizerType])
                    {
                        visualizerWrapper.Initialize(item);
                    }
                }
            }
        }

        protected virtual void OnInitialize(T item) { }

        /// <summary>
        /// Display the visualizer from the data
        /// </summary>
        public void Display()
        {
            OnDisplay();

            foreach (var visualizerType in childVisualizersPerType.Keys)
            {
                if (visualizerType == NoTypeType || visualizerType.IsAssignableFrom(itemType))
                {
                    foreach (var visualizerWrapper in childVisualizersPerType[visualizerType])
                    {
                        visualizerWrapper.Display();
                    }
                }
            }
        }

        protected virtual void OnDisplay() { }

        /// <summary>
        /// Reset the visualizer
        /// </summary>
        public void Reset()
        {
            // Children are reset before this visualizer's own OnReset, which is the reverse of
            // Initialize, where OnInitialize runs first.
            foreach (var visualizerType in childVisualizersPerType.Keys)
            {
                foreach (var visualizerWrapper in childVisualizersPerType[visualizerType])
                {
                    visualizerWrapper.Reset();
                }
            }
            OnReset();
        }

        protected virtual void OnReset() { }

        /// <summary>
        /// Release the visualizer
        /// </summary>
        public void Release()
        {
            foreach (var visualizerType in childVisualizersPerType.Keys)
            {
                foreach (var visualizerWrapper in childVisualizersPerType[visualizerType])
                {
                    visualizerWrapper.Release();
                }
            }
            OnRelease();
        }

        protected virtual void OnRelease() { }
    }

    /// <summary>
    /// Used on a data visualizer that creates a specific type of visualizer
    /// </summary>
    /// <typeparam name="IncomingType"></typeparam>
    /// <typeparam name="ConvertedType"></typeparam>
    public abstract class DataVisualizer<IncomingType, ConvertedType> : DataVisualizer<IncomingType>
    {
        /// <summary>
        /// Implemented by subclasses to produce a ConvertedType value.
        /// </summary>
        public abstract ConvertedType ConvertItem();
    }
}
