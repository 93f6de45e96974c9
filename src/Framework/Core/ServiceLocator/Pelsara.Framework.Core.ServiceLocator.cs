/*
 * Service locator contract: a service is registered as a type pair, a prefab or an instance,
 * optionally under an id, and fetched later by type or by type plus id. Optional interfaces let a
 * service report asynchronous readiness or hook into registration and removal.
 * ServiceInstanceState names the stages None, Registered and Ready.
 */
using System;
using UnityEngine;

namespace Pelsara.Framework.Core.ServiceLocator
{
	public interface IAsyncService
	{
		bool IsServiceReady
		{
			get;
		}
	}

	public interface IOnRegister
	{
		void OnRegister();
	}

	public interface IOnUnregister
	{
		void OnUnregister();
	}

	public interface IServiceLocator
	{
		T GetService<T>(bool allowNullService = true) where T : class;

		T GetService<T>(object id, bool allowNullService = true) where T : class;

		void RegisterNullService<T, C>();

		void Register<T, C>();

		/// <summary>
		/// Both System and UnityEngine are imported, so Object must be written as
		/// UnityEngine.Object to avoid an ambiguous name.
		/// </summary>
		void RegisterPrefab<T>(UnityEngine.Object prefab) where T : class;

		void RegisterInstance<T>(T instance);

		void Register<T, C>(object id);

		void RegisterPrefab<T>(UnityEngine.Object prefab, object id) where T : class;

		void RegisterInstance<T>(T instance, object id);

		void Remove<T, C>();

		void Remove<T, C>(object id);

		void RemoveAll();
	}

	public interface IServiceRegistration : IDisposable
	{
		object GetInstance();
	}

	public enum ServiceInstanceState
	{
		None,
		Registered,
		Ready
	}
}
