/*
 * Holds the serialized settings for one pool entry: a prefab and how many copies to preload. The
 * generic subclass adds an enum Type that the enum-keyed controller uses as its lookup key.
 */
using Pelsara.Framework.Enums;
using Pelsara.Pooling;

namespace Pelsara.Mirage.Pooling
{

	public abstract class BaseStormboundPoolData : EnumItem, IPoolData
	{
		[UnityEngine.SerializeField] private UnityEngine.GameObject prefab;
		/// <summary>
		/// Passed to SimplePool.AddObjectsToPool when the owning controller registers.
		/// </summary>
		[UnityEngine.SerializeField] private int preloadAmount;

		public UnityEngine.GameObject Prefab { get { return prefab; } set { prefab = value; } }
		public int PreloadAmount { get { return preloadAmount; } set { preloadAmount = value; } }

	}

	public abstract class BaseStormboundPoolData<T> : BaseStormboundPoolData, IPoolData<T> where T : struct, System.IConvertible
	{
		/// <summary>
		/// Type has only a getter, so it can be set only through serialized data.
		/// </summary>
		[UnityEngine.SerializeField] private T type;

		public T Type { get { return type; } }
	}

}
