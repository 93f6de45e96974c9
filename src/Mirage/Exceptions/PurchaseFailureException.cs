/*
 * Wraps a Unity IAP failure reason, using its name as the message and keeping the value in reason.
 */
using System;
using UnityEngine.Purchasing;

namespace Pelsara.Mirage.Exceptions {
	public class PurchaseFailureException : Exception {
		public PurchaseFailureReason reason;

		public PurchaseFailureException(PurchaseFailureReason failureReason) : base(failureReason.ToString()) {
			reason = failureReason;
		}
    }
}
