// Stands in for Unity's immediate-mode and editor-only drawing (GUI, Gizmos), QualitySettings and CursorMode: headless, nothing drawn.
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public enum CursorMode { Auto = 0, ForceSoftware = 1 }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Box(Rect position, string text) { }
    }

    public static class Gizmos
    {
        /// <summary>
        /// Starts clear here; Unity's Gizmos.color starts white.
        /// </summary>
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public static class QualitySettings
    {
        private static int level = 2;
        /// <summary>
        /// Fixed here; Unity returns the project's configured level names.
        /// </summary>
        public static string[] names { get; } = { "Low", "Medium", "High" };
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { level = index; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
    }
}
