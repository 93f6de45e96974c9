/*
 * Two abstract controllers turn a list of pool data items into registered object pools. Register
 * hands the controller to SimplePool and preloads each item's prefab by its PreloadAmount. The
 * single-parameter form finds prefabs by list position or by casting the given object to its data
 * type. The enum-keyed form also builds a dictionary from each item's Type, which its GetPrefab
 * methods depend on, so Register must run first.
 */
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Enums;
using Pelsara.Pooling;

namespace Pelsara.Mirage.Pooling
{

	public abstract class BaseStormboundPoolController<TData> : Enum<TData>, IPoolController where TData : BaseStormboundPoolData
	{
		public void Register()
		{
			// Registers under the data type TData, whereas the enum-keyed controller below
			// registers under TEnum.
			SimplePool.RegisterPoolController<TData>(this);
			for (int i = 0; i < items.Count; i++)
			{
				BaseStormboundPoolData data = items[i] as BaseStormboundPoolData;
				SimplePool.AddObjectsToPool(data.Prefab, data.PreloadAmount);
			}
		}

		public virtual UnityEngine.GameObject GetPrefab(int index)
		{
			// The index is a position in Values, not an enum value.
			return Values[index].Prefab;
		}

		public virtual UnityEngine.GameObject GetPrefab<T>(T type)
		{
			// Returns null instead of throwing when the argument is null or is not a TData.
			TData dataType = type as TData;
			if (dataType == null) return null;

			return dataType.Prefab;
		}
	}

	public abstract class BaseStormboundPoolController<TData, TEnum> : Enum<TData>, IPoolController where TEnum : struct, System.IConvertible where TData : BaseStormboundPoolData<TEnum>
	{
		/// <summary>
		/// Filled only by Register, and Dictionary.Add throws on a repeated key, so every item
		/// needs a distinct Type.
		/// </summary>
		private Dictionary<TEnum, TData> dataDictionary = new Dictionary<TEnum, TData>();

		public void Register()
		{
			SimplePool.RegisterPoolController<TEnum>(this);
			for (int i = 0; i < items.Count; i++)
			{
				TData data = items[i] as TData;
				SimplePool.AddObjectsToPool(data.Prefab, data.PreloadAmount);
				dataDictionary.Add(data.Type, data);
			}
		}

		public UnityEngine.GameObject GetPrefab<T>(T type)
		{
			TData outValue;
			// The double cast unboxes the argument, so passing a T other than TEnum throws, while
			// a missing key returns null.
			if (dataDictionary.TryGetValue((TEnum)(object)type, out outValue))
			{
				return outValue.Prefab;
			}
			return null;
		}

		public UnityEngine.GameObject GetPrefab(int index)
		{
			// Walks the dictionary's enumeration to the index-th entry, so the order is the
			// dictionary's and the cost grows with index.
			return dataDictionary.ElementAt(index).Value.Prefab;
		}
	}

}
