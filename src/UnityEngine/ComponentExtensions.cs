using System.Collections.Generic;

namespace UnityEngine
{
    public static class ComponentExtensions
    {
        /// <summary>
        /// The T components on this object and its children, without looking below a child that
        /// holds a TLimit, so a nested window keeps its own children.
        /// </summary>
        public static T[] GetComponentsInChildrenWithLimit<T, TLimit>(this Component component, bool includeInactive)
        {
            List<T> found = new List<T>();
            if (includeInactive || component.gameObject.activeInHierarchy)
            {
                AddComponentsWithLimit<T, TLimit>(component.transform, found, includeInactive);
            }

            return found.ToArray();
        }

        private static void AddComponentsWithLimit<T, TLimit>(Transform parent, List<T> found, bool includeInactive)
        {
            found.AddRange(parent.GetComponents<T>());
            foreach (Transform child in parent)
            {
                if ((includeInactive || child.gameObject.activeInHierarchy) && child.GetComponent<TLimit>() == null)
                {
                    AddComponentsWithLimit<T, TLimit>(child, found, includeInactive);
                }
            }
        }
    }
}
