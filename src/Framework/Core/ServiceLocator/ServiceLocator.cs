using System;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using UnityEngine;

namespace Pelsara
{
    /// <summary>
    /// The service locator: one registration per service type and id, the id null for the plain
    /// registration. Asked for an id with no registration of its own, it gives the plain one.
    /// Registering replaces the one before (which gets IOnUnregister), then calls the instance's
    /// IOnRegister, then everyone waiting for it, then its IOnServiceRegistered.
    /// It sits in namespace Pelsara so that code anywhere in Pelsara.* can also write
    /// ServiceLocator.Service and ServiceLocator.ServiceReference for the types of
    /// Pelsara.Framework.Core.ServiceLocator.
    /// </summary>
    public class ServiceLocator : IServiceLocator
    {
        private readonly Dictionary<(Type, object), ServiceRegistrationData> registrations = new Dictionary<(Type, object), ServiceRegistrationData>();
        private readonly Dictionary<(Type, object), List<Action<object>>> waiters = new Dictionary<(Type, object), List<Action<object>>>();
        private readonly Dictionary<Type, object> nullServices = new Dictionary<Type, object>();

        public static ServiceLocator Default { get; } = new ServiceLocator();

        /// <summary>
        /// Each run of the player starts with no registrations, as a fresh Unity player does.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void ResetOnLoad()
        {
            Default.RemoveAll();
        }

        /// <summary>
        /// Without a registration gives the null service of T if one is registered and allowed,
        /// else null, or throws when allowNullService is false.
        /// </summary>
        public T GetService<T>(bool allowNullService = true) where T : class
        {
            return GetService<T>(null, allowNullService);
        }

        public T GetService<T>(object id, bool allowNullService = true) where T : class
        {
            ServiceRegistrationData data;
            if (TryFind(typeof(T), id, out data))
            {
                return (T)data.Registration.GetInstance();
            }
            if (!allowNullService)
            {
                throw new InvalidOperationException("No service " + typeof(T).Name + " registered" + (id == null ? "" : " as " + id));
            }
            object nullService;
            return nullServices.TryGetValue(typeof(T), out nullService) ? (T)nullService : null;
        }

        /// <summary>
        /// A stand-in C for T, given while no T is registered.
        /// </summary>
        public void RegisterNullService<T, C>()
        {
            nullServices[typeof(T)] = Create(typeof(C));
        }

        public void Register<T, C>()
        {
            Register<T, C>(null);
        }

        public void RegisterPrefab<T>(UnityEngine.Object prefab) where T : class
        {
            RegisterPrefab<T>(prefab, null);
        }

        public void RegisterInstance<T>(T instance)
        {
            RegisterInstance(instance, null);
        }

        /// <summary>
        /// Makes a C (a component on a new object if C is one) and registers it.
        /// </summary>
        public void Register<T, C>(object id)
        {
            Add(typeof(T), id, new Registration(Create(typeof(C)), true));
        }

        /// <summary>
        /// Instantiates the prefab and registers its T.
        /// </summary>
        public void RegisterPrefab<T>(UnityEngine.Object prefab, object id) where T : class
        {
            UnityEngine.Object copy = UnityEngine.Object.Instantiate(prefab);
            GameObject gameObject = copy as GameObject;
            Add(typeof(T), id, new Registration(gameObject != null ? gameObject.GetComponent<T>() : copy, true));
        }

        public void RegisterInstance<T>(T instance, object id)
        {
            Add(typeof(T), id, new Registration(instance, false));
        }

        public void Remove<T, C>()
        {
            Remove<T, C>(null);
        }

        /// <summary>
        /// Removes the registration of T under id if its instance is a C.
        /// </summary>
        public void Remove<T, C>(object id)
        {
            ServiceRegistrationData data;
            if (registrations.TryGetValue((typeof(T), id), out data) && data.Registration.GetInstance() is C)
            {
                Remove((typeof(T), id));
            }
        }

        /// <summary>
        /// Removes every registration, and forgets the null services and the waiters.
        /// </summary>
        public void RemoveAll()
        {
            foreach ((Type, object) key in registrations.Keys.ToList())
            {
                Remove(key);
            }
            nullServices.Clear();
            waiters.Clear();
        }

        /// <summary>
        /// Ready once registered, unless the instance is an IAsyncService that is not ready yet.
        /// </summary>
        internal ServiceInstanceState GetState<T>(object id)
        {
            ServiceRegistrationData data;
            if (!TryFind(typeof(T), id, out data))
            {
                return ServiceInstanceState.None;
            }
            if (!data.IsReady)
            {
                data.IsReady = !(data.Registration.GetInstance() is IAsyncService service) || service.IsServiceReady;
            }
            return data.IsReady ? ServiceInstanceState.Ready : ServiceInstanceState.Registered;
        }

        /// <summary>
        /// Calls back with the instance of T under id: at once if registered, else on registration.
        /// </summary>
        internal void WaitForService<T>(object id, Action<T> callback) where T : class
        {
            ServiceRegistrationData data;
            if (TryFind(typeof(T), id, out data))
            {
                callback(GetService<T>(id));
                return;
            }
            List<Action<object>> list;
            if (!waiters.TryGetValue((typeof(T), id), out list))
            {
                waiters[(typeof(T), id)] = list = new List<Action<object>>();
            }
            list.Add(instance => callback((T)instance));
        }

        private void Add(Type type, object id, Registration registration)
        {
            Remove((type, id));
            registrations[(type, id)] = new ServiceRegistrationData(registration);
            object instance = registration.GetInstance();
            (instance as IOnRegister)?.OnRegister();
            foreach ((Type, object) key in waiters.Keys.Where(key => key.Item1 == type && (Equals(key.Item2, id) || id == null && !registrations.ContainsKey(key))).ToList())
            {
                List<Action<object>> list = waiters[key];
                waiters.Remove(key);
                list.ForEach(callback => callback(instance));
            }
            (instance as IOnServiceRegistered)?.OnServiceRegistered();
        }

        private bool TryFind(Type type, object id, out ServiceRegistrationData data)
        {
            return registrations.TryGetValue((type, id), out data) || id != null && registrations.TryGetValue((type, null), out data);
        }

        private void Remove((Type, object) key)
        {
            ServiceRegistrationData data;
            if (!registrations.TryGetValue(key, out data))
            {
                return;
            }
            registrations.Remove(key);
            (data.Registration.GetInstance() as IOnUnregister)?.OnUnregister();
            data.Registration.Dispose();
        }

        private static object Create(Type type)
        {
            // A component lives on an object of its own, as in Unity.
            return typeof(Component).IsAssignableFrom(type) ? new GameObject(type.Name).AddComponent(type) : Activator.CreateInstance(type);
        }

        /// <summary>
        /// Holds a registered instance; disposing it destroys the instance if the locator made it.
        /// </summary>
        private class Registration : IServiceRegistration
        {
            private readonly object instance;
            private readonly bool owned;

            public Registration(object instance, bool owned)
            {
                this.instance = instance;
                this.owned = owned;
            }

            public object GetInstance()
            {
                return instance;
            }

            public void Dispose()
            {
                Component component = instance as Component;
                if (owned && component != null)
                {
                    UnityEngine.Object.Destroy(component.gameObject);
                }
            }
        }

        /// <summary>
        /// Pelsara.Framework.Core.ServiceLocator.Service under the name ServiceLocator.Service.
        /// </summary>
        public static class Service<T> where T : class
        {
            public static T Instance
            {
                get { return Framework.Core.ServiceLocator.Service<T>.Instance; }
            }

            public static Framework.Core.ServiceLocator.ServiceReference<T> Reference
            {
                get { return Framework.Core.ServiceLocator.Service<T>.Reference; }
            }
        }

        /// <summary>
        /// A reference to the plain registration of T, written ServiceLocator.ServiceReference.
        /// </summary>
        public struct ServiceReference<T> where T : class
        {
            public T Reference
            {
                get { return Framework.Core.ServiceLocator.Service<T>.Instance; }
            }
        }
    }
}
