using Pelsara.Mirage;
using Pelsara.Mirage.UI;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Pooling;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace UnityEngine.UI
{
    /// <summary>
    /// Tracks which visualizers each layout group currently shows, so later Update, Refresh and
    /// Clear calls can find them. Entries stay until Clear removes them.
    /// </summary>
    public static class LayoutGroupExtensions
    {
        static Dictionary<LayoutGroup, CachedVisualizers> visualizersPerLayoutGroup = new Dictionary<LayoutGroup, CachedVisualizers>();

        /// <summary>
        /// Rebuilds the group from scratch: any visualizers already tracked for it are deleted
        /// first, then one is created per item. Invalid prefabs log and return an empty list
        /// without touching the group.
        /// </summary>
        public static List<TVisualizer> Populate<TData, TVisualizer>(this LayoutGroup layoutGroup, IList<TData> items, GameObject prefab, Action<TVisualizer> onCreatedCallback = null, bool usePooling = true) where TVisualizer : DataVisualizer<TData>
        {
            if (prefab == null)
            {
                Debug.LogWarning("No prefab found!");
                return new List<TVisualizer>();
            }
            if (prefab.GetComponent<TVisualizer>() == null)
            {
                Debug.LogErrorFormat("Missing " + typeof(TVisualizer).Name + " on supplied prefab!", typeof(TData).Name);
                return new List<TVisualizer>();
            }

            // Only clears when the group is known, because Clear logs an error for unknown groups.
            if (visualizersPerLayoutGroup.ContainsKey(layoutGroup))
            {
                Clear(layoutGroup);
            }

            var visualizers = new List<TVisualizer>();

            for (int i = 0; i < items.Count; i++)
            {
                GameObject go = null;
                TVisualizer visualizer = null;
                if (usePooling)
                {
                    go = SimplePool.Spawn(prefab);
                    visualizer = go.GetComponent<TVisualizer>();
                }
                else // use normal instantiation
                {
                    go = GameObject.Instantiate(prefab);
                    visualizer = go.GetComponent<TVisualizer>();
                }

                // Passing false keeps the prefab's local layout values instead of preserving its
                // world position under the new parent.
                go.transform.SetParent(layoutGroup.transform, false);
                onCreatedCallback?.Invoke(visualizer);
                visualizers.Add(visualizer);
            }

            CachedVisualizers<TData, TVisualizer> cachedVisualizers = null;
            cachedVisualizers = new CachedVisualizers<TData, TVisualizer>(items, visualizers, usePooling);
            visualizersPerLayoutGroup[layoutGroup] = cachedVisualizers;

            // Initialize pairs visualizers with items by index, so the visualizer list must have
            // exactly one entry per item before this runs.
            cachedVisualizers.Initialize();
            cachedVisualizers.Refresh();

            return cachedVisualizers.GetVisualizers();
        }

        /// <summary>
        /// Populate with the prefab's own visualizer of the item type. The centring of the
        /// enclosing scroll view needs measured layout, which a headless player has none of.
        /// </summary>
        public static List<DataVisualizer<TData>> Populate<TData>(this LayoutGroup layoutGroup, IList<TData> items, GameObject prefab, bool centerScrollTowardsPosition)
        {
            return Populate<TData, DataVisualizer<TData>>(layoutGroup, items, prefab);
        }

        /// <summary>
        /// Diffs the new items against what the group shows now: visualizers whose item is still
        /// present are kept, freed ones are reused for new items, and only the surplus is deleted.
        /// Order follows the new list.
        /// </summary>
        public static List<TVisualizer> Update<TData, TVisualizer>(this LayoutGroup layoutGroup, IList<TData> items, GameObject prefab, Action<TVisualizer> onCreatedCallback = null, Action<TVisualizer> onResetCallback = null, bool usePooling = true) where TVisualizer : DataVisualizer<TData>
        {
            if (prefab == null)
            {
                Debug.LogWarning("No prefab found!");
                return new List<TVisualizer>();
            }
            if (prefab.GetComponent<TVisualizer>() == null)
            {
                Debug.LogErrorFormat("Missing IDataVisualizer<{0}> on supplied prefab!", typeof(TData).Name);
                return new List<TVisualizer>();
            }

            CachedVisualizers cachedVisualizers = null;
            // A group never populated starts from an empty cache, so every item is treated as new.
            if (!visualizersPerLayoutGroup.TryGetValue(layoutGroup, out cachedVisualizers)) // there's no data yet
            {
                cachedVisualizers = new CachedVisualizers<TData, TVisualizer>(new List<TData>(), new List<TVisualizer>(), usePooling);
            }

            // This cast yields null if the group was last filled with different type arguments.
            var cachedVisualizersData = cachedVisualizers as CachedVisualizers<TData, TVisualizer>;

            var visualizersToReuse = new Stack<TVisualizer>();
            var existingVisualizers = cachedVisualizersData.GetVisualizers();
            var existingVisualizersData = existingVisualizers.Select(v => v.Item).ToList();

            // go through existing visualizers, determine which are needed, which aren't
            for (int i = existingVisualizersData.Count - 1; i >= 0; i--)
            {
                // Matching uses the items' own equality, so two equal items can share one kept
                // visualizer match each in turn, not by identity.
                if (!items.Contains(existingVisualizersData[i]))
                {
                    visualizersToReuse.Push(existingVisualizers[i]);
                    existingVisualizers[i].Reset();
                    existingVisualizers[i].Release();
                    existingVisualizers.RemoveAt(i);
                    existingVisualizersData.RemoveAt(i);
                }
            }

            var updatedVisualizers = new List<TVisualizer>();

            for (int i = 0; i < items.Count; i++)
            {
                TVisualizer visualizer = null;
                int newIndex = existingVisualizersData.IndexOf(items[i]);

                if (newIndex >= 0) // item existed already, keep its visualizer
                {
                    visualizer = existingVisualizers[newIndex];
                    // Removing the match lets a duplicate item in the new list pair with the next
                    // equal visualizer, or get a new one.
                    existingVisualizers.RemoveAt(newIndex);
                    existingVisualizersData.RemoveAt(newIndex);
                }
                else // item is new
                {
                    // if there's one to reuse, do it
                    if (visualizersToReuse.Count > 0)
                    {
                        visualizer = visualizersToReuse.Pop();
                        visualizer.Initialize(items[i]);
                    }
                    else // no visualizers to reuse, create a new one
                    {
                        visualizer = CreateVisualizer<TVisualizer>(layoutGroup, prefab, onCreatedCallback, usePooling);
                        visualizer.Create();
                        visualizer.Initialize(items[i]);
                    }
                }

                updatedVisualizers.Add(visualizer);
                // Sibling order drives the layout, so each visualizer is moved to its item's
                // position in the new list.
                visualizer.transform.SetSiblingIndex(i);
            }

            // Whatever was freed but not reused is surplus and gets deleted.
            while (visualizersToReuse.Count > 0)
            {
                DeleteVisualizer(visualizersToReuse.Pop(), onResetCallback, usePooling);
            }

            // Caches the caller's list itself, not a copy, so later changes to it show up in
            // Initialize by index.
            cachedVisualizersData = new CachedVisualizers<TData, TVisualizer>(items, updatedVisualizers, usePooling);
            visualizersPerLayoutGroup[layoutGroup] = cachedVisualizersData;

            cachedVisualizersData.Refresh();
            return cachedVisualizersData.GetVisualizers();
        }

        static TVisualizer CreateVisualizer<TVisualizer>(LayoutGroup layoutGroup, GameObject prefab, Action<TVisualizer> onCreatedCallback = null, bool usePooling = true)
        {
            GameObject newGO = null;
            if (usePooling)
            {
                newGO = SimplePool.Spawn(prefab);
            }
            else // use normal instantiation
            {
                newGO = GameObject.Instantiate(prefab);
            }

            newGO.transform.SetParent(layoutGroup.transform, false);
            TVisualizer newVisualizer = newGO.GetComponent<TVisualizer>();
            onCreatedCallback?.Invoke(newVisualizer);
            return newVisualizer;
        }

        /// <summary>
        /// Resets the visualizer, then either destroys it or returns it to the pool. With pooling,
        /// an object lacking a PoolMember is left alive and parented.
        /// </summary>
        static void DeleteVisualizer<TVisualizer>(TVisualizer visualizer, Action<TVisualizer> onResetCallback = null, bool usePooling = true) where TVisualizer : IDataVisualizer
        {
            visualizer.Reset();
            onResetCallback?.Invoke(visualizer);
            if (!usePooling)
            {
                GameObject.Destroy((visualizer as MonoBehaviour).gameObject);
            }
            else
            {
                var poolMember = (visualizer as MonoBehaviour).GetComponent<PoolMember>();
                if (poolMember == null)
                {
                    return;
                }
                poolMember.Despawn();
            }
        }

        /// <summary>
        /// Redraws every visualizer with its current item without rebuilding the list.
        /// </summary>
        public static void Refresh(this LayoutGroup layoutGroup)
        {
            CachedVisualizers cachedVisualizers = null;
            if (!visualizersPerLayoutGroup.TryGetValue(layoutGroup, out cachedVisualizers))
            {
                Debug.LogErrorFormat("LayoutGroup {0} is not known. Please populate it first!", layoutGroup);
            }
            else
            {
                cachedVisualizers.Refresh();
            }
        }

        public static void Clear(this LayoutGroup layoutGroup)
        {
            CachedVisualizers cachedVisualizers = null;
            if (!visualizersPerLayoutGroup.TryGetValue(layoutGroup, out cachedVisualizers))
            {
                Debug.LogErrorFormat("LayoutGroup {0} is not known. Nothing to clear!", layoutGroup);
            }
            else
            {
                cachedVisualizers.Clear();
                visualizersPerLayoutGroup.Remove(layoutGroup);
            }
        }

        /// <summary>
        /// Typed variant that also runs the reset callback for each visualizer before it is
        /// removed. It needs the same type arguments used when populating, or the cast gives null.
        /// </summary>
        public static void Clear<TData, TVisualizer>(this LayoutGroup layoutGroup, Action<TVisualizer> onResetCallback = null) where TVisualizer : IDataVisualizer<TData>
        {
            if (!visualizersPerLayoutGroup.ContainsKey(layoutGroup))
            {
                Debug.LogErrorFormat("LayoutGroup {0} is not known. Nothing to clear! Very sad. I'm trying to make sure that everything's cleared and it already is. That's definitely an error.", layoutGroup);
            }
            else
            {
                (visualizersPerLayoutGroup[layoutGroup] as CachedVisualizers<TData, TVisualizer>).Clear(onResetCallback);
                visualizersPerLayoutGroup.Remove(layoutGroup);
            }
        }

        abstract class CachedVisualizers
        {
            public abstract void Initialize();
            public abstract void Refresh();
            public abstract void Clear();
        }

        /// <summary>
        /// Holds items and visualizers as parallel lists: index i of one belongs to index i of the
        /// other.
        /// </summary>
        class CachedVisualizers<TData, TVisualizer> : CachedVisualizers where TVisualizer : IDataVisualizer<TData>
        {
            IList<TData> items;
            List<TVisualizer> visualizers;
            bool usePooling;

            public CachedVisualizers(IList<TData> items, List<TVisualizer> visualizers, bool usePooling)
            {
                this.items = items;
                this.visualizers = visualizers;
                this.usePooling = usePooling;
            }

            public List<TVisualizer> GetVisualizers()
            {
                return visualizers;
            }

            public override void Initialize()
            {
                for (int i = 0; i < visualizers.Count; i++)
                {
                    visualizers[i].Initialize(items[i]);
                }
            }

            public override void Refresh()
            {
                for (int i = 0; i < visualizers.Count; i++)
                {
                    visualizers[i].Display();
                }
            }

            public override void Clear()
            {
                Clear(null);
            }

            public void Clear(Action<TVisualizer> onResetCallback = null)
            {
                for (int i = 0; i < visualizers.Count; i++)
                {
                    DeleteVisualizer(visualizers[i], onResetCallback, usePooling);
                }
            }
        }
    }
}
