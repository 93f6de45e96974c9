using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.UI.Widgets.Generic
{
    /// <summary>
    /// A second way to act on a widget: a click runs the alternate action when one is set.
    /// </summary>
    public class AlternateButton : MonoBehaviour, IPointerClickHandler
    {
        public Action AlternateAction { get; set; }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (AlternateAction != null)
            {
                AlternateAction();
            }
        }
    }
}
