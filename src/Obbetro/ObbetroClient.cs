/*
 * Keeps a WebSocket session to the Obbetro server inside a Unity component. Socket callbacks
 * decode incoming text and only enqueue events or messages under locks. Update drains those
 * queues, runs subscribers and sends queued outgoing packets. Two background threads share the
 * socket: one redials with a growing delay and raises RECONNECT_END at the attempt limit, and the
 * other closes the socket when server pings stop. In emitter mode, which Login sets, outgoing
 * packets go one at a time, each waiting for the server's ack, while incoming events are acked and
 * routed by event name; Init must run before Connect, and again after Disconnect.
 */
using System;
using System.IO;
using System.Threading;
using System.Collections.Generic;
using UnityEngine;
using WebSocketSharp;
using FullSerializer;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Obbetro;
using Pelsara.Obbetro.Messages;
using Pelsara.Pangaea.Client;

namespace Obbetro
{
	public class ObbetroClient : MonoBehaviour, IObbetroClient
	{
		public int Latency { get { return latency; } }
		/// <summary>
		/// connected means the client wants a session: Connect sets it and KillThreads clears it.
		/// wsConnected is the socket state last seen by OnUpdate. So IsConnecting holds from
		/// Connect until the first Update that sees the socket open, and again during each
		/// reconnect.
		/// </summary>
		public bool IsConnected { get { return connected && wsConnected; } }
		public bool IsConnecting { get { return connected && !wsConnected; } }
		public bool IsClientActive { get { return connected; } }
		public string StatusMessage { get { return statusMessage; } }
		public string SocketID { get { return id; } }
		public WebSocket WebSocket { get { return ws; } }

		/// <summary>
		/// Set from the number in the server's "latency" emitter event, through the handler Init
		/// registers.
		/// </summary>
		private int latency;
		/// <summary>
		/// Attempt count and delay in milliseconds. Connect and OnOpen reset them and the socket
		/// thread advances them; the ping thread also sleeps for the delay while the socket is
		/// down.
		/// </summary>
		private int currentAttempt;
		private float currentReconnectDelay;
		private bool connected;
		private bool wsConnected;

		/// <summary>
		/// Received data messages. HandleMessage fills this queue, and OnUpdate drains it first,
		/// moving each message into emitQueue.
		/// </summary>
		private object eventQueueLock;
		private Queue<ObbetroEvent> eventQueue;

		/// <summary>
		/// Events waiting for DispatchCallbacks in Update; every EmitEvent call lands here.
		/// </summary>
		private object emitQueueLock;
		private Queue<ObbetroEvent> emitQueue;

		private WebSocket ws;
		private string statusMessage = string.Empty;

		protected ObbetroConfig config;
		protected bool initialized = false;
		protected bool reconnect = false;

		/// <summary>
		/// Outgoing packets from Emit. Without the emitter they are all flushed each Update while
		/// connected. With the emitter, the head stays queued until the server acks it.
		/// </summary>
		private object packetQueueLock = new object();
		private Queue<ObbetroPacket> packetQueue = new Queue<ObbetroPacket>();
		/// <summary>
		/// Set by the first Login. It switches both the wire format (EncodeEmit) and the
		/// ack-driven, one-at-a-time send order.
		/// </summary>
		protected bool useEmitter = false;

		// keep alive ping
		private Thread socketThread;
		private Thread pingThread;
		/// <summary>
		/// Id of the last received data message that carried one; only an immediate repeat of it is
		/// dropped.
		/// </summary>
		private int lastRecievedPacketID = -1;

		private string id = string.Empty;
		/// <summary>
		/// Time of the last server ping, which the ping thread compares against the keep-alive
		/// limits.
		/// </summary>
		private DateTime pingReceived = DateTime.Now;

		private ObbetroDecoder decoder = new ObbetroDecoder();
		private ObbetroEncoder encoder = new ObbetroEncoder();
		/// <summary>
		/// The emitter's in-flight packet: the queue head that has been sent and is waiting for its
		/// ack. While it is null, the next Update may send the head.
		/// </summary>
		private ObbetroPacket currentPacket = null;
		/// <summary>
		/// Subscribers keyed by event type, and in emitHandlers by emitter event name. Both are
		/// invoked only from dispatch inside OnUpdate.
		/// </summary>
		private Dictionary<ObbetroEventType, List<Action<ObbetroEvent>>> handlers = new Dictionary<ObbetroEventType, List<Action<ObbetroEvent>>>();
		private Dictionary<string, List<Action<ObbetroEvent>>> emitHandlers = new Dictionary<string, List<Action<ObbetroEvent>>>();

		/// <summary>
		/// Can be called repeatedly. Locks and queues are made once, and the socket is made once
		/// and afterwards rebound to the current URL; Disconnect nulls it, so the next Init builds
		/// a new one. The EMIT and latency subscriptions are added only on the first call, and the
		/// promise returned is always already resolved.
		/// </summary>
		public virtual Promises.IPromise Init()
		{
			if (eventQueueLock == null)
			{
				eventQueueLock = new object();
				eventQueue = new Queue<ObbetroEvent>();
			}

			if(emitQueueLock == null)
			{
				emitQueueLock = new object();
				emitQueue = new Queue<ObbetroEvent>();
			}

			if (ws == null)
			{
				ws = new WebSocket(GetURL());
				ws.OnOpen += OnOpen;
				ws.OnClose += OnClose;
				ws.OnError += OnError;
				ws.OnHandShakeError += OnHandShakeError;
				ws.OnMessage += OnMessage;
			}
			else
				ws.SetUrl(GetURL());

			// Turns the socket thread's redial loop back on after Disconnect or a pause has turned
			// it off.
			reconnect = true;

			if (initialized)
				return Promises.Promise.Resolved();

			// Emitter events carry data as [eventName, payload]. The name picks the OnEmit
			// subscribers, and they receive only the payload: data ["latency", 42] runs the
			// "latency" handler with ev.data 42.
			OnObbetroEvent(ObbetroEventType.EMIT, action =>
				{
					var list = action.data.GetField("data").list;
					DispatchEmitterCallbacks(list[0].str, new ObbetroEvent(list[1]));
				});

			OnEmit("latency", ev => latency = (int)ev.data.n);

			initialized = true;

			return Promises.Promise.Resolved();
		}

		protected virtual string GetURL()
		{
			return pangaeaService.Reference.Settings.GetCurrentEnvironment().GetWebSocketURL();
		}

		protected virtual void Awake()
		{
			// Loaded in Awake so the config is ready for Start's AutoConnect check and for
			// ResetDelays.
			config = ObbetroConfig.ResourceLoadSettings();
		}

		protected virtual void Start()
		{
			// Connect writes ws's URL, and ws is created by Init.
			if (config.AutoConnect)
			{
				Connect("");
			}
		}

		protected virtual void Update()
		{
			// OnUpdate dereferences ws, which Disconnect nulls; KillThreads clears connected in
			// that same call, so OnUpdate stops running first.
			if (connected)
			{
				OnUpdate();
			}
		}

		protected virtual void OnUpdate()
		{
			// Turns changes in the socket's state into CONNECT or DISCONNECT. Each change raises
			// exactly one event, and because the event is enqueued, it is dispatched later in this
			// same Update.
			if (wsConnected != ws.IsConnected)
			{
				wsConnected = ws.IsConnected;
				if (wsConnected)
					EmitEvent(ObbetroEventType.CONNECT);
				else
					EmitEvent(ObbetroEventType.DISCONNECT);
			}

			// Rebuilt every Update. While the socket is down, it shows the socket thread's current
			// attempt and delay.
			if (ws.IsConnected)
				statusMessage = string.Format("connected");
			else
				statusMessage = string.Format("reconnect attempt {0} delay in {1}", currentAttempt, currentReconnectDelay);

			// Received messages are moved into emitQueue first, so the emitQueue pass below
			// dispatches them in this same frame.
			lock (eventQueueLock)
			{
				while (eventQueue.Count > 0)
				{
					EmitPacket(eventQueue.Dequeue());
				}
			}

			lock (emitQueueLock)
			{
				while (emitQueue.Count > 0)
				{
					DispatchCallbacks(emitQueue.Dequeue());
				}
			}

			lock (packetQueueLock)
			{
				// get expired messages out of the buffer so they don't clog the queue 
				if (useEmitter && currentPacket == null && packetQueue.Count > 0 && IsConnected)
				{
					// The head is peeked, not dequeued. It stays queued until HandleMessage sees
					// the matching ack, and nothing else is sent while currentPacket is set.
					currentPacket = packetQueue.Peek();
					
					// An expired head is reported directly to PACKET_EXPIRED subscribers and then
					// dropped, so the next head can go out on the next Update.
					if (currentPacket.IsExpired)
					{
						DispatchCallbacks(new ObbetroEvent(ObbetroEventType.PACKET_EXPIRED));
						packetQueue.Dequeue();
						currentPacket = null;
					}
					else
					{
						// If the send throws, EmitPacket clears currentPacket, and the same head
						// is sent again on the next Update.
						EmitPacket(currentPacket);
					}
				}
				
				// not sure how to dequeue one at a time so send them all off
				if (!useEmitter)
				{
					// Stops as soon as the socket is down, leaving the rest queued for a later
					// Update.
					while (packetQueue.Count > 0 && IsConnected)
					{
						EmitPacket(packetQueue.Dequeue());
					}
				}
			}
		}

		#region connect / close logic

		/// <summary>
		/// The token is escaped into a query parameter, so token "a b" gives the URL plus
		/// "?token=a%20b". No connection is opened here: the socket thread dials once it sees the
		/// socket closed, provided reconnect is set, which Init does.
		/// </summary>
		public virtual void Connect(string accessToken)
		{	
			connected = true;
			ws.SetUrl(GetURL() + "?token=" + Uri.EscapeDataString(accessToken));
			ResetDelays();
			StartThreads();
        }

		/// <summary>
		/// This leaves ws null, so Init must run again before the next Connect. The next socket's
		/// connect is seen as a change, so it raises CONNECT however soon it connects.
		/// </summary>
		public virtual void Disconnect()
		{
			Debug.LogFormat("Disconnect");
			if (ws != null)
			{
				if(ws.IsConnected)
					ws.Close();
				ws = null;
			}
			wsConnected = false;
			KillThreads();
			reconnect = false;
		}

		public virtual void UpdateURL(string accessToken)
		{
			ws.SetUrl(GetURL());
		}

		/// <summary>
		/// Each thread is created only while its field is null and started only if unstarted, so
		/// repeat calls start nothing new. Both threads receive the current ws object and keep
		/// using it, even after ws is replaced.
		/// </summary>
		public void StartThreads()
		{
			if (pingThread == null)
				pingThread = new Thread(RunPingThread);

			if (socketThread == null)
				socketThread = new Thread(RunSocketThread);

			if (pingThread.ThreadState == System.Threading.ThreadState.Unstarted)
				pingThread.Start(ws);

			if (socketThread.ThreadState == System.Threading.ThreadState.Unstarted)
				socketThread.Start(ws);
        }

		/// <summary>
		/// Clearing connected and the thread fields lets both loops exit.
		/// </summary>
		public void KillThreads()
		{
			connected = false;

			if (socketThread != null)
			{
				// Each loop compares itself with its field, so a thread whose field has been
				// cleared ends at its next check, even if StartThreads has made new threads since
				// then.
				socketThread = null;
			}

			if (pingThread != null)
			{
				pingThread = null;
			}
		}

		#endregion

		#region Event Subscribe & Unsubscribe

		/// <summary>
		/// Lists are created on first use, and duplicates are kept: a callback added twice runs
		/// twice per event.
		/// </summary>
		public void OnObbetroEvent(ObbetroEventType type, Action<ObbetroEvent> callback)
		{
			if (!handlers.ContainsKey(type))
			{
				handlers[type] = new List<Action<ObbetroEvent>>();
			}
			handlers[type].Add(callback);
		}

		/// <summary>
		/// Removes one occurrence of the callback, and drops the type's list once it is empty.
		/// </summary>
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

		#endregion

		protected virtual void OnDestroy()
		{
			KillThreads();
		}

		private void EnqueueEvent(ObbetroEvent ev)
		{
			lock (emitQueueLock)
			{
				emitQueue.Enqueue(ev);
			}
		}

		private void EnqueuePacket(ObbetroPacket packet)
		{
			lock (packetQueueLock)
			{
				packetQueue.Enqueue(packet);
			}
		}

		#region SocketIO event handling

		// handle socket events
		private void OnOpen(object sender, EventArgs e)
		{	
			// A new connection starts a fresh duplicate filter, so a message whose id equals the
			// last one from the previous connection is not dropped.
			lastRecievedPacketID = -1;
			// The next reconnect cycle starts again from attempt 0 and the minimum delay.
			ResetDelays();
			// treat any ping as start, otherwise we assume the server connection is dead!
			pingReceived = DateTime.Now;
			// Asks the server for this socket's id straight away; HandleSocketID handles the
			// reply.
			EmitID();
			EmitEvent(ObbetroEventType.OPEN);
		}

        private void OnHandShakeError(System.Object sender, WebSocketSharp.ErrorEventArgs e)
        {
			// The error text is kept as JSON when it parses, and otherwise wrapped as a JSON
			// string, so HANDSHAKE_ERR subscribers always get a JSONObject.
			JSONObject body;
			try{
				body = new JSONObject(e.Message);
			}catch{
				body = JSONObject.CreateStringObject(e.Message);
			}

            EmitEvent(new ObbetroEvent(ObbetroEventType.HANDSHAKE_ERR, body));
        }

		private void OnClose(object sender, CloseEventArgs e)
		{
			// Clearing the in-flight packet lets OnUpdate resend the unacknowledged queue head
			// after the socket reconnects.
			if (currentPacket != null)
				currentPacket = null;
			EmitEvent(ObbetroEventType.CLOSE);
		}

		private void OnError(object sender, WebSocketSharp.ErrorEventArgs e)
		{
			EmitEvent(new ObbetroEvent(
			        	ObbetroEventType.ERROR,
			        	JSONObject.CreateStringObject(e.Message)));
		}

		private void OnMessage(object sender, MessageEventArgs e)
		{
			var packet = decoder.Decode(e);
			
			// PONG and CLOSE packets reach the default branch and are ignored.
			switch (packet.ObbetroPacketType)
			{
				case ObbetroPacketType.ID:
					HandleSocketID(packet);
					break;
				case ObbetroPacketType.DATA:
					HandleMessage(packet);
					break;
				case ObbetroPacketType.PING:
					HandlePing(packet);
					break;
				default:
					break;
			}
		}

		public void OnApplicationQuit()
		{
			reconnect = false;
			Disconnect();
		}

		// deub state log phase
		public void LogState(string context = "State")
		{
		}

		private void ResetDelays()
		{
			currentAttempt = 0;
			currentReconnectDelay = config.ReconnectMinDelay;
		}

		private long GetTimestamp()
		{
			return (long)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds;
		}

		#endregion
		#region emits

        /// <summary>
        /// Sends socket message with function json built
        /// </summary>
        /// <param name="rawJson">Raw json.</param>
        /// <param name="expireAt">Expire at.</param>
		public void Emit(string rawJson, DateTime expireAt = default(DateTime))
		{
			// A raw string goes out unchanged in both modes, because Encode and EncodeEmit both
			// return RawData when it is set.
			QueuePacket(new ObbetroPacket(rawJson, expireAt));
		}

        public void Emit(JSONObject json, DateTime expireAt = default(DateTime))
        {
            // When the packet is numbered, its id is written into the JSON as "id". In emitter
            // mode the packet travels on the default channel "data".
            QueuePacket(new ObbetroPacket(json, expireAt));
        }

        public void Emit(string channel, JSONObject json, DateTime expireAt = default(DateTime))
        {
            // The channel becomes the emitter event name; without the emitter, Encode ignores it.
            QueuePacket(new ObbetroPacket(channel, json, expireAt));
        }

		/// <summary>
		/// Bypasses packetQueue and emitter ordering: the packet is sent at once on the calling
		/// thread with packet id 0, and no ack is waited for.
		/// </summary>
		public void Send(string rawJson)
		{
			EmitPacket(new ObbetroPacket(rawJson, default(DateTime)));
		}

		public void Send(JSONObject json)
		{
			EmitPacket(new ObbetroPacket(json, default(DateTime)));
		}

        #endregion
		#region dequeue events

		private void EmitPacket(ObbetroEvent ev)
		{
			EmitEvent(ev);
		}

		private void EmitPacket(ObbetroPacket packet)
		{
			// A send while disconnected is logged but still attempted.
			if (!IsConnected)
			{
				Debug.LogWarningFormat("The websocket is not connected [{0}]", encoder.Encode(packet));
			}

			var json = "";
			// EncodeEmit also caches the envelope in RawData, so a resend of the same head reuses
			// the same text and id.
			if (useEmitter)
				json = encoder.EncodeEmit(packet);
			else
				json = encoder.Encode(packet);

			try
			{
				ws.Send(json);
			}
			catch (Exception e)
			{
				Debug.LogErrorFormat("Unable to send message {0}", e.Message);
				currentPacket = null;
			}
		}

		#endregion
		#region queue events

		private void QueuePacket(ObbetroPacket packet)
		{
			// Pre-increment on one static counter, so the first queued packet gets id 1, while
			// unqueued Send packets keep id 0. This id must match the id the server's ack returns.
			packet.PacketId = ++ObbetroPacket.PacketCounter;
            EnqueuePacket(packet);
        }

		private void EmitEvent(ObbetroEventType type)
		{
			EmitEvent(new ObbetroEvent(type));
		}

		private void EmitEvent(ObbetroEvent ev)
		{
			EnqueueEvent(ev);
		}

		#endregion

		#region callbacks

		private void DispatchCallbacks(ObbetroEvent ev)
		{
			List<Action<ObbetroEvent>> list;
			if (!handlers.TryGetValue(ev.type, out list))
			{
				return;
			}
			// Runs over a snapshot of the list, so a callback may subscribe or unsubscribe without
			// disturbing the loop; such changes take effect from the next event.
			foreach (Action<ObbetroEvent> act in list.ToArray())
			{
				act(ev);
			}
		}

		private void DispatchEmitterCallbacks(string type, ObbetroEvent ev)
		{
			List<Action<ObbetroEvent>> list;
			if (!emitHandlers.TryGetValue(type, out list))
			{
				return;
			}
			foreach (Action<ObbetroEvent> act in list.ToArray())
			{
				act(ev);
			}
		}

		#endregion

		private void EmitID()
		{
			// Sent as a JSON string literal: the ID marker inside quotes.
			Send(string.Format("\"{0}\"", ObbetroPacketTypeParser.ID));
		}

		/// <summary>
		/// Pausing closes the socket and turns off redialing but leaves both threads running, and
		/// the close then raises CLOSE and DISCONNECT. Resuming turns redialing back on, so the
		/// socket thread reconnects on its next pass.
		/// </summary>
		protected virtual void OnApplicationPause(bool paused)
		{
			if (!connected)
				return;

			if (paused)
			{
				reconnect = false;
				ws.Close();
			}
			else
			{
				reconnect = true;
			}
		}

		#region thread run methods

		void RunSocketThread(object obj)
		{
			Debug.LogFormat("Socket Thread Starting... {0}", Thread.CurrentThread.ManagedThreadId);
			var socket = (WebSocket)obj;

			// Exits once the client is deactivated, or once this thread is no longer the current
			// socketThread.
			while (connected && Thread.CurrentThread == socketThread)
			{
				if (!socket.IsConnected && reconnect)
				{
					// A ReconnectMaxDelay of 0 means the delay is not capped.
					if (config.ReconnectMaxDelay > 0)
						currentReconnectDelay = Mathf.Min(config.ReconnectMaxDelay, currentReconnectDelay);

					// At or past the attempt limit, the loop stops dialing but keeps running.
					if (currentAttempt < config.ReconnectMaxAttempts)
						socket.Connect();

					var connectTimeStamp = DateTime.Now;
					// ReconnectTimeout is in milliseconds but is floored to whole seconds: 3000
					// gives 3, 2500 gives 2, and anything under 1000 gives 0, which means no wait
					// at all.
					var waitSeconds = Mathf.FloorToInt(config.ReconnectTimeout / 1000);
					while (connected && !socket.IsConnected && DateTime.Now.Subtract(connectTimeStamp).TotalSeconds < waitSeconds)
						Thread.Sleep(200);

					// True only on the pass where currentAttempt equals the limit, since the count
					// keeps growing afterwards, so RECONNECT_END fires once per reset. With the
					// default limit of 10, attempts 0 to 9 dial and the eleventh pass raises it.
					if (!socket.IsConnected && currentAttempt == config.ReconnectMaxAttempts)
					{
						EmitEvent(ObbetroEventType.RECONNECT_END);
					}

					// The delay grows geometrically: with the defaults it is 500, 1000, 2000 ms
					// and so on, capped at the start of the next pass when a maximum is set.
					currentReconnectDelay *= config.DelayFactor;
					currentAttempt++;
				}

				Thread.Sleep(1000);
			}

			// Closes the socket this thread was given, not whatever ws holds now.
			if (socket.IsAlive)
				socket.Close();
			Debug.LogFormat("Socket Thread Aborting... {0}", Thread.CurrentThread.ManagedThreadId);
		}

        // keep the connection alive use threads, cause this needs to keep running even if the
        // unity game is in the backgrond and actively stops all threads 
        // unless specified with Application.runInBackground = true
		void RunPingThread(object obj)
		{
			Debug.LogFormat("Ping Thread Starting... {0}", Thread.CurrentThread.ManagedThreadId);
			var socket = (WebSocket)obj;

			while (connected && Thread.CurrentThread == pingThread)
			{
				if (socket.IsAlive)
				{
					// Waits while the socket is open and the last ping is newer than PingInterval
					// + PingTimeout seconds, 85 with the defaults. Leaving on a lost socket or on
					// missing pings, it closes the socket, which the socket thread then redials.
					while (socket.IsConnected && DateTime.Now.Subtract(pingReceived).TotalSeconds < config.PingInterval + config.PingTimeout)
						Thread.Sleep(500);
					socket.Close();
					Thread.Sleep(500);
				}
				else
				{
					// While the socket is down, it sleeps for the current reconnect delay in
					// milliseconds, so its checks slow down with each attempt.
					Thread.Sleep((int)currentReconnectDelay);
				}
			}
			
			Debug.LogFormat("Ping Thread Aborting... {0}", Thread.CurrentThread.ManagedThreadId);
		}

		#endregion
		#region helpers
		private void HandleSocketID(ObbetroPacket packet)
		{
			var data = packet.RawData;
			// The raw text is a JSON string, such as obbetro::id::abc with its surrounding quote
			// marks. Dropping the first and last characters removes the quotes, and cutting the
			// prefix leaves abc.
			data = data.Substring(1, data.Length - 2);

			// cleanup the ID, remove the packet part
			id = data.Substring(ObbetroPacketTypeParser.ID.Length);
		}

		void HandlePing(ObbetroPacket packet)
		{
			// Refreshes the time the ping thread watches, which keeps the socket open.
			pingReceived = DateTime.Now;
			var data = packet.RawData;
			data = data.Substring(1, data.Length - 2);

            // Echoes the ping's suffix back as a pong, sent at once rather than queued: a quoted
            // obbetro::ping::42 is answered with a quoted obbetro::pong::42, and TIMESTAMP carries
            // "42".
            var pingId = data.Substring(ObbetroPacketTypeParser.PING.Length);
            var pongMsg = ObbetroPacketTypeParser.PONG + pingId;
			Send(string.Format("\"{0}\"", pongMsg));
			EmitEvent(new ObbetroEvent(ObbetroEventType.TIMESTAMP, JSONObject.CreateStringObject(pingId)));
		}

		private void HandleMessage(ObbetroPacket packet)
		{
			// Text that failed to parse as JSON has no JSONData and is ignored.
			if (packet.JSONData == null)
				return;

			ObbetroEvent ev;
			if (useEmitter)
			{
				// emitter has different disctint messages
				if ((int)packet.JSONData.GetField("type").n == 0)
				{
					// send back an ACK to let the server know we recieved this event
					if (packet.JSONData.HasField("id"))
					{
						// The ack echoes the message id with type 1 and the event name. It is sent
						// before the duplicate check below, so a repeated event is acked again but
						// dispatched only once.
						var ackpacket = new JSONObject(new Dictionary<string, JSONObject> {
							{"id", packet.JSONData.GetField("id")},
							{"type", JSONObject.Create(1)},
							{"data", new JSONObject(new[] {
									packet.JSONData.GetField("data").list[0], // evname
									JSONObject.Create(1)}) }// arguments, but doesn't really matter
						});
					
						Send(ackpacket.ToString());
					}

					ev = new ObbetroEvent(ObbetroEventType.EMIT, packet.JSONData);
				}
				else
				{
					// server ack, dequeue packet
					if (currentPacket != null && currentPacket.PacketId == (int)packet.JSONData.GetField("id").n)
					{
						// Any other type is taken as the server's ack of the in-flight packet. A
						// matching id removes the queue head, so the next Update sends the next
						// packet.
						lock (packetQueueLock) packetQueue.Dequeue();
						currentPacket = null;
					}

					// Acks never reach subscribers or the duplicate filter.
					return;
				}
			}
			else
			{
				ev = new ObbetroEvent(packet.JSONData);
			}

			if (packet.JSONData.HasField("id"))
			{
				// Only consecutive repeats are caught: ids 5, 5 drop the second message, while 5,
				// 6, 5 keep all three.
				var packetId = (int)packet.JSONData.GetField("id").n;
				if (packetId == lastRecievedPacketID)
				{
					Debug.LogFormat("Packet {0} recieved a second time, skipping it.", packet.JSONData.GetField("id").n);
					return;
				}
				lastRecievedPacketID = packetId;
			}
				
			// Queued for OnUpdate, which runs the subscribers.
			lock (eventQueueLock)
			{
				eventQueue.Enqueue(ev);
			}
		}

		#endregion

		#region IObbetroClient

		/// <summary>
		/// The server's answer to each sent message arrives as this message type.
		/// </summary>
		private const int ACKNOWLEDGE = 200;

		protected ServiceReference<IPangaeaClient> pangaeaService;
		private fsSerializer serializer = new fsSerializer();
		/// <summary>
		/// The pending Login result. SettleLogin clears it, so only its first outcome counts.
		/// </summary>
		private Promises.Promise loginPromise;
		/// <summary>
		/// Messages sent with an ack callback, keyed by packet id; each entry is removed when its
		/// ack arrives.
		/// </summary>
		private Dictionary<int, KeyValuePair<ISocketMessage, Action<SocketEvent>>> acknowledgements = new Dictionary<int, KeyValuePair<ISocketMessage, Action<SocketEvent>>>();

		/// <summary>
		/// Connects in emitter mode with the user's session token. The promise resolves on CONNECT
		/// and is rejected by HANDSHAKE_ERR (the server refused the token) or RECONNECT_END.
		/// </summary>
		public Promises.IPromise Login(User user)
		{
			// Handlers are added only before the first Init, so a later Login after Logout reuses
			// them rather than doubling them. Emitter mode also stays fixed from then on.
			if (!initialized)
			{
				useEmitter = true;
				OnObbetroEvent(ObbetroEventType.CONNECT, ev =>
					{
						ObbetroClientEventManager.RaiseConnected(true, statusMessage);
						// CONNECT fires again on every reconnect, but only the first one settles
						// the promise.
						SettleLogin(null);
					});
				OnObbetroEvent(ObbetroEventType.HANDSHAKE_ERR, ev => SettleLogin(new Exception("Obbetro refused the session: " + ev.data)));
				OnObbetroEvent(ObbetroEventType.RECONNECT_END, ev =>
					{
						ObbetroClientEventManager.RaiseConnected(false, statusMessage);
						SettleLogin(new Exception("Obbetro could not connect"));
					});
				On(ACKNOWLEDGE, OnAcknowledgement);
			}

			// A new call replaces any pending promise; SettleLogin settles only the latest one.
			loginPromise = new Promises.Promise();
			var promise = loginPromise;
			// Init must come first, because Logout nulls the socket and Connect writes the
			// socket's URL.
			Init();
			Connect((string)user.Token);
			return promise;
		}

		public void Logout()
		{
			Disconnect();
		}

		/// <summary>
		/// The message goes out as the emitter event named by its type id, with its data as payload.
		/// </summary>
		public void Emit(ISocketMessage message, DateTime expireAt = default(DateTime))
		{
			Emit(message.MessageTypeID.ToString(), message.AsJson, expireAt);
		}

		/// <summary>
		/// The action gets the server's acknowledgement of this message, after the message has got it.
		/// </summary>
		public void Emit(ISocketMessage message, Action<SocketEvent> action)
		{
			var packet = new ObbetroPacket(message.MessageTypeID.ToString(), message.AsJson, default(DateTime));
			QueuePacket(packet);
			// Stored after QueuePacket has numbered the packet, so the key matches the id the
			// server's ack carries.
			acknowledgements[packet.PacketId] = new KeyValuePair<ISocketMessage, Action<SocketEvent>>(message, action);
		}

		public void On(int type, Action<SocketEvent> callback)
		{
			// Subscribes under the decimal text of type, which is how emitter event names carry
			// message type ids; ACKNOWLEDGE is "200".
			OnEmit(type.ToString(), ev => callback(new SocketEvent(type, ev.data)));
		}

		/// <summary>
		/// The payload is read into TOutput by field name; a payload that does not fit is logged and
		/// dropped.
		/// </summary>
		public void On<TOutput>(int type, Action<TOutput> callback)
		{
			On(type, ev =>
				{
					TOutput output;
					if (TryRead(ev.data, out output))
						callback(output);
				});
		}

		private void SettleLogin(Exception error)
		{
			// Reading and clearing the field first makes every later call a no-op, whether it
			// would resolve or reject.
			var promise = loginPromise;
			loginPromise = null;
			if (promise == null)
				return;
			if (error == null)
				promise.Resolve();
			else
				promise.Reject(error);
		}

		/// <summary>
		/// A non-zero code is raised as an error event whether or not anyone waits for the message.
		/// </summary>
		private void OnAcknowledgement(SocketEvent ev)
		{
			MessageAcknowledgement ack;
			// Unreadable or null acks are ignored entirely.
			if (!TryRead(ev.data, out ack) || ack == null)
				return;
			if (ack.code != 0)
				ObbetroClientEventManager.RaiseError(ack.code, ack.message);

			KeyValuePair<ISocketMessage, Action<SocketEvent>> pending;
			// Only acks for messages sent with a callback are matched here. The message records
			// the ack before the callback runs.
			if (acknowledgements.TryGetValue(ack.id, out pending))
			{
				acknowledgements.Remove(ack.id);
				pending.Key.AddAcknowledgement(ack);
				pending.Value(ev);
			}
		}

		private bool TryRead<T>(JSONObject json, out T output)
		{
			object value = null;
			// The JSONObject is rendered to text and reparsed into fsData; a null input is
			// deserialized from JSON null.
			var result = serializer.TryDeserialize(json == null ? fsData.Null : fsJsonParser.Parse(json.ToString()), typeof(T), ref value);
			// A success that yields null still returns true with a default output, which
			// OnAcknowledgement checks for.
			output = result.Succeeded && value != null ? (T)value : default(T);
			if (result.Failed)
				Debug.LogErrorFormat("Cannot read {0} as {1}: {2}", json, typeof(T).Name, result.FormattedMessages);
			return result.Succeeded;
		}

		#endregion
	}
}
