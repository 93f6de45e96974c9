// Stands in for UnityEngine.UI's graphics (Graphic, Image, Text, VertexHelper): they keep colour, sprite and text; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private Material m_Material;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }

        public virtual Material material { get { return m_Material; } set { m_Material = value; } }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        /// <summary>
        /// Only the enabled state is checked. Unity's Graphic also consults parent raycast filters
        /// and canvas groups, so blocksRaycasts off does not stop a hit here.
        /// </summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera) { return isActiveAndEnabled; }

        protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }

        public virtual void SetNativeSize() { }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

        [SerializeField] private float m_FillAmount = 1f;

        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        public bool preserveAspect;

        public override string DescribeState() { return m_Sprite == null ? null : "sprite=" + m_Sprite.name; }
    }

    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }

        public override string DescribeState() { return "\"" + m_Text + "\""; }
    }

    /// <summary>The mesh a graphic fills; nothing is drawn, so it holds nothing.</summary>
    public class VertexHelper
    {
        public void Clear() { }
    }
}
