/*
 * Stores a key/value map persisted as one JSON string in PlayerPrefs. A subclass must call
 * Initialize with its PlayerPrefs key before any get or set, and each SetData rewrites the whole
 * saved map. Static fields exist once per TKey type, so subclasses with the same TKey share one
 * map and key.
 */
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.External;
using UnityEngine;

namespace Pelsara.Mirage.Data
{
	public class DataStorage<TKey>
	{
		private static Dictionary<TKey, object> storage;
		private static string key;

		protected static void Initialize(string dataStorageKey)
		{
			key = dataStorageKey;
			storage = null;
			JsonWrapper.FromJson(PlayerPrefs.GetString(key), ref storage);
			// Missing or unreadable saved data starts an empty map and saves it at once, so the
			// key exists from then on.
			if (storage == null)
			{
				storage = new Dictionary<TKey, object>();
				SaveData();
			}
		}

		private static void SaveData()
		{
			var json = JsonWrapper.ToJson(storage);
			PlayerPrefs.SetString(key, json);
		}

		public static void SetData<TData>(TKey key, TData value)
		{
			storage[key] = value;
			SaveData();
		}

		public static TData GetData<TData>(TKey key, TData defaultValue = default(TData))
		{
			object obj;
			if (!storage.TryGetValue(key, out obj))
				return defaultValue;

			// Yields the value only if it is a TData; a stored value of another type gives
			// default(TData), not defaultValue.
			return new List<object> { obj }.OfType<TData>().FirstOrDefault();
		}
	}
}
