/*
 * Connects purchases to JavaScript functions linked into the WebGL build through "__Internal".
 * Initialize passes this GameObject's name to the page. OnPurchaseCompleted is the event
 * WebGLStoreService waits on.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Pelsara.Mirage.IAP {
	public class WebGLStoreServiceHook : MonoBehaviour {

		public event Action<bool, string> OnPurchaseCompleted;

		[DllImport("__Internal")]
		private static extern void KongPurchaseInit(string myName);

		[DllImport("__Internal")]
		private static extern void KongPurchase(string id);

		public void Initialize() {
			KongPurchaseInit(gameObject.name);
		}
		public void DoPurchase(string json) {
			KongPurchase(json);
		}
	}
}
