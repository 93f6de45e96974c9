/*
 * Read-only attribute for store product id fields, conditioned on another field.
 */
using Pelsara.Framework.Attributes;

namespace Pelsara.Mirage.IAP
{
	public class StoreProductIdAttribute : ReadOnlyAttribute
	{
		public StoreProductIdAttribute(string dependingOnField, bool whenTrue) : base(dependingOnField, whenTrue)
		{
		}
	}
}
