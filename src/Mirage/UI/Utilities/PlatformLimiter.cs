/*
 * Deactivates its GameObject at startup if the platform reported by the window service appears in
 * the serialized disableForPlatforms list.
 */
using System;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Framework.Utilities;
using UnityEngine;

namespace Pelsara.Mirage.UI.Utilities
{
    public class PlatformLimiter : MonoBehaviour
    {
        [SerializeField]
        Pelsara.Framework.UserInterface.PlatformID[] disableForPlatforms;

        
        private ServiceReference<IWindowService> windowsManagerService;

        private void Start()
        {
            var currentPlatformID = windowsManagerService.Reference.GetPlatformID();
            // An empty list matches no platform, so nothing is disabled; Array.Exists throws if
            // the array itself is null.
            if (Array.Exists(disableForPlatforms, platformIDItem => platformIDItem == currentPlatformID))
            {
                Disable();
            }
        }

        private void Disable()
        {
            gameObject.SetActive(false);
        }
    }
}
