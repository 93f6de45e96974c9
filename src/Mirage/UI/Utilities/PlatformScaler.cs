/*
 * Multiplies its transform's local scale component-wise by scaleMultiplier at startup, but only
 * when the current platform reported by the window service is listed in scaleForPlatform.
 */
using System;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Framework.Utilities;
using UnityEngine;

namespace Pelsara.Mirage.UI.Utilities
{
    public class PlatformScaler : MonoBehaviour
    {
        [SerializeField]
        Pelsara.Framework.UserInterface.PlatformID[] scaleForPlatform;

        [SerializeField] 
        Vector3 scaleMultiplier = Vector3.one;
        
        
        private ServiceReference<IWindowService> windowsManagerService;

        private void Start()
        {
            var currentPlatformID = windowsManagerService.Reference.GetPlatformID();
            if (Array.Exists(scaleForPlatform, platformIDItem => platformIDItem == currentPlatformID))
            {
                // Vector3 is a struct, so the scale is copied, changed and assigned back. For
                // example, scale (2,2,1) with multiplier (0.5,0.5,1) becomes (1,1,1), while the
                // default multiplier of one leaves it unchanged.
                Vector3 scale = this.transform.localScale;
                scale.x *= scaleMultiplier.x;
                scale.y *= scaleMultiplier.y;
                scale.z *= scaleMultiplier.z;
                this.transform.localScale = scale;
            }
        }
    }
}
