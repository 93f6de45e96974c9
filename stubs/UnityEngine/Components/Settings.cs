// Stands in for UnityEngine.RenderSettings: the skybox material the code swaps.
namespace UnityEngine
{
    public static class RenderSettings
    {
        public static Material skybox { get; set; } = new Material();
    }
}
