/*
 * A serializable wrapper that stores a resource id and resolves it to a Resource through the
 * service locator.
 */
namespace Pelsara.Mirage.Resources
{
    using Pelsara.Framework.Core.ServiceLocator;
    using System;
    using UnityEngine;

    [Serializable]
    public class ResourceType
    {
        private ServiceReference<IResourceService> resourceService;

        [SerializeField]
        private string resourceId;

        public Resource Resource
        {
            get
            {
                // The lookup runs on every read and nothing is cached, so each access costs one
                // call to the resource service.
                return Service<IResourceService>.Instance.GetResource(resourceId);
            }
        }
    }
}
