/*
 * Serializable group of background colors: a base color, five gradient colors and a cloud color,
 * each starting as white.
 */
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Background
{
    [System.Serializable]
    public class BackgroundColorData
    {
        public Color color = Color.white;

        public Color color1 = Color.white;

        public Color color2 = Color.white;

        public Color color3 = Color.white;

        public Color color4 = Color.white;

        public Color color5 = Color.white;

        public Color cloudColor = Color.white;
    }
}
