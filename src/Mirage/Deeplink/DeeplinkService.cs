using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Multiplayer;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelsara.Mirage.Deeplink {
	/// <summary>
	/// Routes deep links to activity listeners. Links that arrive before player game info is
	/// received are queued.
	/// </summary>
	public class DeeplinkService : MonoBehaviour {

		[SerializeField]
		private UnityDeeplinks deeplinks = null;

		private Dictionary<Activity, Action<IDeepLinkData>> listeners = new Dictionary<Activity, Action<IDeepLinkData>>();
		private List<IDeepLinkData> linkQueue = new List<IDeepLinkData>();
		private bool initialized;

		private void Start() {
			Service<MultiplayerService>.Instance.ListenOnce<ReceivePlayerGameInfoListener, PlayerGameInfoData>().Then(_ => OnInitialized());
			deeplinks.DeepLinkLaunched += ParseDeeplink;
#if DEEPLINK_TEST
			ParseDeeplink("stormbound://friends/100000");
#endif
		}

		/// <summary>
		/// When focus returns, the portal's open URL is re-read so links that arrived in the
		/// background are handled.
		/// </summary>
		private void OnApplicationFocus(bool focus) {
			if (!focus)
				return;

			ParseDeeplink(KongregateAPI.GetAPI().Mobile.GetOpenURL());
		}

		public void OnInitialized() {
			ParseDeeplink(KongregateAPI.GetAPI().Mobile.GetOpenURL());
            // Links are inserted at index 0 and read from the end, so they dispatch oldest first.
            for (int i = linkQueue.Count - 1; i >= 0; i--) {
				DispatchActivity(linkQueue[i].Activity, linkQueue[i]);
				linkQueue.RemoveAt(i);
            }
			// Set only after the queue is drained, so each link parsed before this point is
			// dispatched exactly once.
			initialized = true;
        }

		private void ParseDeeplink(string link) {
			Debug.Log("[DeeplinkService] Opened a link: " + link);
			if (string.IsNullOrEmpty(link))
				return;

			link = link.Substring(link.IndexOf("://") + 3);
			string[] split = link.Split('/');
			if (split.Length < 2)
				return;

			// The first segment is upper-cased to match an Activity name; an unknown name makes
			// Enum.Parse throw.
			Activity activity = (Activity)Enum.Parse(typeof(Activity), split[0].ToUpper());

			DeepLinkData data = new DeepLinkData(activity, split[1]);

			if (initialized)
				DispatchActivity(activity, data);
			else
				linkQueue.Insert(0, data);
		}

		private void DispatchActivity(Activity activity, IDeepLinkData data) {
			if(listeners.ContainsKey(activity))
				listeners[activity].Dispatch(data);
        }

		/// <summary>
		/// Multiple listeners for the same activity are combined into one multicast delegate.
		/// </summary>
		public void ListenTo(Activity activity, Action<IDeepLinkData> action) {
			if(!listeners.ContainsKey(activity))
				listeners.Add(activity, action);
			else listeners[activity] += action;
		}



		public interface IDeepLinkData {
			Activity Activity { get; }
			string Data { get; }
		}

		private class DeepLinkData : IDeepLinkData {
			private Activity activity;
			private string data;

			public Activity Activity { get { return activity; } }
			public string Data { get { return data; } }

			public DeepLinkData(Activity activity, string data) {
				this.activity = activity;
				this.data = data;
            }
        }
    }
}
