/*
 * Static shortcuts to the plain, id-less registration of T. Reading, referencing, registering,
 * removing and waiting all go through Pelsara.ServiceLocator.Default with a null id.
 */
using System;

namespace Pelsara.Framework.Core.ServiceLocator
{
    /// <summary>
    /// The plain (id-less) registration of T in the service locator.
    /// </summary>
    public static class Service<T> where T : class
    {
        public static T Instance
        {
            // With no registration this gives the locator's null service of T, or null.
            get { return Pelsara.ServiceLocator.Default.GetService<T>(); }
        }

        public static ServiceReference<T> Reference
        {
            get { return new ServiceReference<T>(); }
        }

        /// <summary>
        /// Throws if T is registered already, unless replace is set.
        /// </summary>
        public static void Register(T instance, bool replace)
        {
            // GetState is None only when nothing is registered as plain T, so a registration under
            // an id does not block this.
            if (!replace && Pelsara.ServiceLocator.Default.GetState<T>(null) != ServiceInstanceState.None)
            {
                throw new InvalidOperationException(typeof(T).Name + " is registered already");
            }
            Pelsara.ServiceLocator.Default.RegisterInstance(instance);
        }

        public static void Unregister()
        {
            Pelsara.ServiceLocator.Default.Remove<T, T>();
        }

        public static void WaitForInstance(Action<T> callback)
        {
            Pelsara.ServiceLocator.Default.WaitForService(null, callback);
        }
    }

    public static class Services
    {
        public static ServiceReference<T> Get<T>() where T : class
        {
            // The same as Service<T>.Reference: a reference with no id, looked up anew at each
            // read.
            return new ServiceReference<T>();
        }
    }
}
