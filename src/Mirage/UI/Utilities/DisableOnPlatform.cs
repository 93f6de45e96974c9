/*
 * Deactivates its own GameObject at startup when the serialized android flag is ticked in the
 * Inspector; otherwise the object keeps its state.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Utilities;
using UnityEngine;

namespace Pelsara.Mirage.UI.Utilities
{
    public class DisableOnPlatform : MonoBehaviour
    {
        [SerializeField]
        private bool android;
        
        [SerializeField]
        private bool ios;
        
        [SerializeField]
        private bool steam;
        
        [SerializeField]
        private bool webgl;
      
        private void Start()
        {
            if (android)
            {
                Disable();
            }
        }
        
        private void Disable()
        {
            // Deactivating the GameObject also stops this component's own callbacks, since it
            // lives on the same object.
            gameObject.SetActive(false);
        }
    }
}
