/*
 * An invisible hit area: the Graphic clears its mesh so nothing is drawn, yet Raycast accepts
 * every point passed to it, letting the element catch pointer events.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    // ======================================================================== //
    public class UICollider : Graphic
    {
        public override bool Raycast(Vector2 sp, UnityEngine.Camera eventCamera)
        {
            return true;
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }



    // ======================================================================== //
}
