/*
 * Outgoing calls (URL, token, message text, close) and the state queries all go through the
 * private Obbetro* methods, and the page's reports come in through the public Extern* methods.
 * Init passes the URL once and returns a promise that ExternObbetroLoaded resolves. Incoming
 * socket events arrive as an ObbetroEventType number with JSON text, and run the OnObbetroEvent
 * subscribers for that number. Emitter payloads go only to OnEmit subscribers of "emitter-data".
 * Outgoing messages are sent at once as their JSON text, with no queue, numbering or ack tracking.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Promises;
using WebSocketSharp;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Pangaea.Client;

namespace Obbetro
{
	/// <summary>
	/// Browser counterpart of ObbetroClient: page scripts own the socket. They call the public
	/// Extern methods back by name, so renaming those methods breaks the callbacks.
	/// </summary>
	public class WebGLObbetroClient : MonoBehaviour
	{
		/// <summary>
		/// Each state flag is the matching Obbetro* query compared with 1.
		/// </summary>
		public bool IsClientActive { get { return ObbetroActive() == 1; } }
		public bool IsConnecting { get { return ObbetroConnecting() == 1; } }
		public bool IsConnected { get { return ObbetroConnected() == 1; } }
		public int Latency { get { return ObbetroLatency(); } }

        private const string AUTH_SERVICE = "kongregate";

        Dictionary<ObbetroEventType, List<Action<ObbetroEvent>>> handlers = new Dictionary<ObbetroEventType, List<Action<ObbetroEvent>>>();
        private Dictionary<string, List<Action<ObbetroEvent>>> emitHandlers = new Dictionary<string, List<Action<ObbetroEvent>>>();
        ObbetroEncoder encoder = new ObbetroEncoder();
        ObbetroDecoder decoder = new ObbetroDecoder();

        private Promise authenticationPromise;
        private string uid;

        protected ServiceReference<IPangaeaClient> pangaeaService;
        protected ObbetroConfig config;
        protected bool initialized;
        protected bool reconnect;
        protected bool useEmitter;

        // auth methods
        public void ExternAuthSuccess()
        {
            authenticationPromise.Resolve();
        }

        public void ExternAuthFailure()
        {
            authenticationPromise.Reject(new Exception("External authentication failed!"));
        }

        // end of auth

		#region external methods

		private static void ObbetroUrl(string url)
		{
		}

		private static void ObbetroUnityObject(string name)
		{
		}

		private static void ObbetroConnect(string token)
		{
		}

		private static int ObbetroLatency()
		{
			return 0;
		}

		private static int ObbetroConnected()
		{
			return 0;
		}

		private static int ObbetroConnecting()
		{
			return 0;
		}

		private static int ObbetroActive()
		{
			return 0;
		}

		private static void ObbetroSendMessage(string message)
		{
		}

		private static void ObbetroClose()
		{
		}

		#endregion 

		#region externcallbacks

		// called by javascript
		public void ExternObbetroOpen()
		{
			// Each lifecycle callback forwards to ExternObbetroEvent with its event number and
			// empty data.
			ExternObbetroEvent((int)ObbetroEventType.OPEN, "");
		}

		public void ExternObbetroEnd()
		{
			ExternObbetroEvent((int)ObbetroEventType.RECONNECT_END, "");
		}

		public void ExternObbetroClose()
		{
			ExternObbetroEvent((int)ObbetroEventType.CLOSE, "");
		}

		public void ExternObbetroError(string error)
		{
			ExternObbetroEvent((int)ObbetroEventType.ERROR, error);
		}

		public void ExternObbetroLoaded()
		{
			// Init must have run first, since it creates initPromise.
			initPromise.Resolve();
		}

        public void ExternObbetroEmit(string json)
        {
            ExternEmitterData(json);
        }

		/// <summary>
		/// type is a ObbetroEventType sent as an int, and data must be JSON text or empty. The event
		/// itself is always MESSAGE, so subscribers are chosen by the type argument, not by
		/// ev.type.
		/// </summary>
		public void ExternObbetroEvent(int type, string data)
		{
            Debug.Log("ExternObbetroEvent: " + type);

            List<Action<ObbetroEvent>> list;
            // Subscribers are looked up by the int type cast to the enum; a number with no
            // subscribers finds no list and nothing runs.
            var ev = new ObbetroEvent(new JSONObject(data));
            handlers.TryGetValue((ObbetroEventType)type, out list);

            if (list != null)
            {
                Debug.Log("handlers: " + list.Count);
                // Unlike ObbetroClient's dispatch, this loop walks the live list rather than a
                // copy, so subscriptions changed by a callback affect the current pass.
                for (int j = 0; j < list.Count; ++j)
                {
                    list[j](ev);
                }
            }

            var evS = new ObbetroEvent(new JSONObject(data));
            List<Action<ObbetroEvent>> listS;
            handlers.TryGetValue((ObbetroEventType)type, out listS);
            if (listS != null && listS != list)
            {
                Debug.Log("socketHandlers: " + listS.Count);
                for (int j = 0; j < listS.Count; ++j)
                {
                    listS[j](evS);
                }
            }
		}

		#endregion

		#region ObbetroClient events

        protected virtual string GetURL()
        {
            return "";
        }

        protected virtual void Awake()
        {

        }

        Promises.Promise initPromise;

		/// <summary>
		/// Init this instance.
		/// </summary>
		public virtual Promises.IPromise Init()
		{
            // Only the first call creates the promise and passes the URL to the page. Later calls
            // return that same promise, which stays pending until ExternObbetroLoaded.
            reconnect = true;
            if (initPromise == null)
			{
                initPromise = new Promises.Promise();

                ObbetroUrl(pangaeaService.Reference.Settings.GetCurrentEnvironment().GetWebSocketURL());
				initialized = true;
			}
			return initPromise;
		}

		/// <summary>
		/// Only hands the token on. IsConnecting and IsConnected are read back from the page rather
		/// than kept here.
		/// </summary>
		public virtual void Connect(string accessToken)
		{
			ObbetroConnect(accessToken);
		}
		
		/// <summary>
		/// Unlike ObbetroClient, nothing is nulled here, so Connect can follow without another
		/// Init.
		/// </summary>
		public virtual void Disconnect()
		{
			Debug.LogFormat("Close");
			ObbetroClose();
			reconnect = false;
		}
		
		/// <summary>
		/// The same call as Connect, passing the token again.
		/// </summary>
		public void UpdateURL(string accessToken)
		{
			ObbetroConnect(accessToken);	
		}

        public virtual void Emit(string channel, JSONObject message)
        {
            EmitMessage(message);
        }

        public virtual void Emit(string channel, JSONObject message, DateTime expiresAt)
        {
            EmitMessage(message);
        }

        public virtual void Emit(string channel, JSONObject message, Action<Pelsara.Obbetro.SocketEvent> callback)
        {
            EmitMessage(message);
        }

        private void EmitMessage(JSONObject message)
		{
			// Sends the message's JSON text as it is: no emitter envelope, id or queue.
			ObbetroSendMessage(message.ToString());
		}
		
		#endregion
		
		#region Event Subscribe & Unsubscribe

        /// <summary>
        /// Same rules as ObbetroClient: lists are created on first use, duplicates are kept and
        /// empty lists are removed.
        /// </summary>
        public void OnObbetroEvent(ObbetroEventType type, Action<ObbetroEvent> callback)
        {
            if (!handlers.ContainsKey(type))
            {
                handlers[type] = new List<Action<ObbetroEvent>>();
            }
            handlers[type].Add(callback);
        }

        public void OffObbetroEvent(ObbetroEventType type, Action<ObbetroEvent> callback)
        {
            if (!handlers.ContainsKey(type))
            {
                return;
            }
            List<Action<ObbetroEvent>> list = handlers[type];
            if (!list.Contains(callback))
            {
                return;
            }
            list.Remove(callback);
            if (list.Count == 0)
            {
                handlers.Remove(type);
            }
        }

        /// <summary>
        /// Only the subscribers of "emitter-data" are ever invoked, and only by ExternEmitterData.
        /// </summary>
        public void OnEmit(string type, Action<ObbetroEvent> callback)
		{
			List<Action<ObbetroEvent>> list;
			if (!emitHandlers.TryGetValue(type, out list))
			{
				list = new List<Action<ObbetroEvent>>();
				emitHandlers[type] = list;
			}
			list.Add(callback);
		}

        public void ExternEmitterData(string data)
        {
            // Every emitter payload is dispatched under this one name whatever event it carries,
            // with the whole JSON as the MESSAGE event's data.
            var type = "emitter-data";

            List<Action<ObbetroEvent>> list;
            var ev = new ObbetroEvent(new JSONObject(data));
            emitHandlers.TryGetValue(type, out list);

            if (list != null)
            {
                for (int j = 0; j < list.Count; ++j)
                {
                    list[j](ev);
                }
            }
        }

        #endregion

		// deub state log phase
		public void LogState(string context = "State")
        {

		}
	}
}
