using System;

namespace Pelsara.Framework.Core.ServiceLocator
{
    /// <summary>
    /// Where a reference looks for its service. There is one locator, so a scene-relative
    /// reference finds what any other finds.
    /// </summary>
    public enum ServiceLocatorRelativeTo
    {
        Scene
    }

    /// <summary>
    /// Finds the service T registered under its id (made from an id or a string; else, or when
    /// the id has no registration, the plain one) each time Reference is read, so it sees services
    /// registered after it was made. A struct: a field left unset refers to the plain registration.
    /// </summary>
    public struct ServiceReference<T> where T : class
    {
        private readonly object id;
        private T cachedReference;

        public ServiceReference(object id)
        {
            this.id = id;
            cachedReference = null;
        }

        public ServiceReference(ServiceLocatorRelativeTo relativeTo) : this(null)
        {
        }

        public T Reference
        {
            get
            {
                cachedReference = Pelsara.ServiceLocator.Default.GetService<T>(id);
                return cachedReference;
            }
        }

        /// <summary>
        /// What Reference found last, without looking again.
        /// </summary>
        public T CachedReference
        {
            get { return cachedReference; }
        }

        public bool IsReady
        {
            get { return Pelsara.ServiceLocator.Default.GetState<T>(id) == ServiceInstanceState.Ready; }
        }

        public static ServiceReference<T> Create()
        {
            return new ServiceReference<T>();
        }

        public void WaitForInstance(Action<T> callback)
        {
            Pelsara.ServiceLocator.Default.WaitForService(id, callback);
        }

        public static implicit operator ServiceReference<T>(string id)
        {
            return new ServiceReference<T>(id);
        }
    }
}
