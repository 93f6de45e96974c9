/*
 * Animates a layout element toward a position and size, given its index.
 */
using UnityEngine;

namespace Pelsara.Mirage.UI
{
    public interface ILayoutAnimation
    {
        void Animate(RectTransform trans, Vector2 pos, Vector2 size, int index);
    }
}
