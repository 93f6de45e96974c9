/*
 * Draws an IMGUI label on each GUI pass that names the object the current EventSystem has
 * selected, as a focus-debugging aid.
 */
using System;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.UI.Utilities
{
    public class EventSystemDebugging : MonoBehaviour
    {
        private void OnGUI()
        {
            int w = Screen.width, h =  Screen.height;
         
            GUIStyle style = new GUIStyle();
             
            // Label height and font size are both 2% of screen height using integer division, e.g.
            // 1080 * 2 / 100 = 21 pixels.
            Rect rect = new Rect(0, 0, w, h * 2 / 100);
            style.alignment = TextAnchor.UpperLeft;
            style.fontSize = h * 2 / 100;
            style.normal.textColor = new Color (1.0f, 1.0f, 1.0f, 1.0f);

            string text;
            try
            {
                // With nothing selected, or no EventSystem at all, this dereference throws. The
                // exception text plus the current EventSystem is then shown instead.
                text = EventSystem.current.currentSelectedGameObject.name;
            }
            catch (Exception e)
            {
                text = e + " -- " + EventSystem.current;
            }

            GUI.Label(rect, text, style);
        }
    }
}
