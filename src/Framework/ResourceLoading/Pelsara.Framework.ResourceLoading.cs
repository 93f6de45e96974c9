/*
 * A loader that holds resource references, each pairing a Unity GUID with a load id, and returns
 * instances by load id. References can be looked up by either key, and Count reports how many the
 * loader holds.
 */
using UnityEngine;

namespace Pelsara.Framework.ResourceLoading
{
	public interface IResourceLoader
	{
		int Count
		{
			get;
		}

		bool Contains(string loadId);

		UnityEngine.Object GetInstance(string loadId);

		T GetInstance<T>(string loadId) where T : UnityEngine.Object;

		void AddReference(IResourceReference reference);

		void RemoveReference(IResourceReference reference);

		IResourceReference ReferenceByLoadId(string loadId);

		IResourceReference ReferencyByGUID(string guid);
	}

	public interface IResourceReference
	{
		string UnityGUID
		{
			get;
		}

		string LoadID
		{
			get;
		}

		void UpdateReference(UnityEngine.Object target);

		UnityEngine.Object CreateInstance();
	}
}
