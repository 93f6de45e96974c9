// Stands in for Unity's renderers, particle system and 3D text: they keep material, colour, positions and text; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private Material m_Material;
        [System.NonSerialized] private bool instanced;

        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;

        public Material sharedMaterial { get { return m_Material; } set { m_Material = value; instanced = false; } }

        /// <summary>This renderer's own copy of its material, made on first use as Unity does.</summary>
        public Material material
        {
            get
            {
                if (!instanced && m_Material != null) m_Material = new Material(m_Material);
                instanced = true;
                return m_Material;
            }
            set { m_Material = value; instanced = true; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[2];

        public int positionCount
        {
            get { return positions.Length; }
            set { System.Array.Resize(ref positions, value); }
        }

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }

        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public float characterSize = 1f;

        public override string DescribeState() { return "\"" + text + "\""; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public Color startColor = Color.white;
        public float emissionRate = 10f;

        public void Play(bool withChildren = true) { isPlaying = true; }

        public void Stop(bool withChildren = true) { isPlaying = false; }
    }
}
