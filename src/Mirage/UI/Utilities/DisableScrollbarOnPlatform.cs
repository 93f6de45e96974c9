/*
 * Adjusts a ScrollRect once at startup. When the android flag is set, it hides and detaches both
 * scrollbars. Otherwise it switches the rect to clamped movement, so content stops at its edges
 * instead of moving elastically past them.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Utilities
{
    public class DisableScrollbarOnPlatform : MonoBehaviour
    {
        [SerializeField] 
        private bool android;
        
        [SerializeField] 
        private bool ios;
        
        [SerializeField] 
        private bool steam;
        
        [SerializeField] 
        private bool webgl;

        [SerializeField]
        private ScrollRect scrollRect;
        
        private void Start()
        {
            if (android)
            {
                Disable();
                // Returning here leaves the configured movement type untouched, so clamping
                // applies only on the non-android path.
                return;
            }
            scrollRect.movementType = ScrollRect.MovementType.Clamped;
        }
        
        private void Disable()
        {
            if (scrollRect.verticalScrollbar != null)
            {
                scrollRect.verticalScrollbar.gameObject.SetActive(false);
                // Clearing the reference keeps the ScrollRect from driving or updating the bar
                // that was just hidden.
                scrollRect.verticalScrollbar = null;
            }
            if (scrollRect.horizontalScrollbar != null)
            {
                scrollRect.horizontalScrollbar.gameObject.SetActive(false);
                scrollRect.horizontalScrollbar = null;
            }
        }
    }
}
