namespace UnityEngine
{
    public static class TransformExtensions
    {
        /// <summary>
        /// Destroys every child of the transform, at once when immediate is set (outside play
        /// mode), else at the end of the frame.
        /// </summary>
        public static void DestroyAllChildren(this Transform transform, bool immediate = false)
        {
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                if (immediate)
                {
                    Object.DestroyImmediate(transform.GetChild(i).gameObject);
                }
                else
                {
                    Object.Destroy(transform.GetChild(i).gameObject);
                }
            }
        }

        /// <summary>
        /// Whether any child of the transform is active itself.
        /// </summary>
        public static bool HasActiveChildren(this Transform transform)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i).gameObject.activeSelf)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
