// Stands in for UnityEngine.UI's layout (LayoutGroup and its kinds, LayoutElement, LayoutRebuilder, CanvasScaler): groups only hold their children; nothing is measured.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Concrete here, so a scene's LayoutGroup field can be filled by the serializer.</summary>
    public class LayoutGroup : UIBehaviour
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
    }

    public class LayoutElement : UIBehaviour
    {
        public float minWidth = -1f, preferredWidth = -1f;
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }

    /// <summary>Keeps the canvas scale factor; with a fixed screen the scale is computed once on enable.</summary>
    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] protected Vector2 m_ReferenceResolution = new Vector2(800, 600);
        [SerializeField] protected float m_ReferencePixelsPerUnit = 100;

        private Canvas canvas;

        protected virtual void OnEnable()
        {
            canvas = GetComponent<Canvas>();
            HandleScaleWithScreenSize();
        }

        protected virtual void HandleScaleWithScreenSize()
        {
            SetScaleFactor(Mathf.Min(Screen.width / m_ReferenceResolution.x, Screen.height / m_ReferenceResolution.y));
            SetReferencePixelsPerUnit(m_ReferencePixelsPerUnit);
        }

        protected void SetScaleFactor(float scaleFactor)
        {
            if (canvas != null) canvas.scaleFactor = scaleFactor;
        }

        protected void SetReferencePixelsPerUnit(float referencePixelsPerUnit) { }
    }
}
