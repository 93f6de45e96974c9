/*
 * Serializable pairing of a string id with a Color.
 */
using UnityEngine;

namespace Pelsara.Mirage.UI.Visualizers
{
    [System.Serializable]
    public class ColorForId
    {
        public string id;
        public Color color;
    }
}
