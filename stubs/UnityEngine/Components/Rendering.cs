// Stands in for Unity's renderers, particle system and 3D text: they keep material, colour, line positions and text; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material m_Material;

        public string sortingLayerName = "Default";

        /// <summary>The renderer's material; a default one is made on first use when none is set.</summary>
        public Material material { get { return m_Material ?? (m_Material = new Material()); } set { m_Material = value; } }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        private readonly Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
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
        private bool playing;
        public Color startColor = Color.white;
        public float emissionRate = 10f;

        public void Play(bool withChildren = true) { playing = true; }

        public void Stop(bool withChildren = true) { playing = false; }

        public override string DescribeState() { return playing ? "playing" : null; }
    }
}
