// Stands in for Unity's global settings the code reads and sets: QualitySettings, RenderSettings, CursorMode.
namespace UnityEngine
{
    public static class QualitySettings
    {
        private static int level = 2;

        public static string[] names { get; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };

        public static int GetQualityLevel() { return level; }

        public static void SetQualityLevel(int index) { level = Mathf.Clamp(index, 0, names.Length - 1); }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; } = new Material();
    }

    public enum CursorMode { Auto, ForceSoftware }
}
