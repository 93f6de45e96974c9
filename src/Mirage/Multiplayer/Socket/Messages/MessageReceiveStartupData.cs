/*
 * Startup reply: a config hash, maintenance strings, the app version, the full configuration, user
 * data, timers and the active match id.
 */
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageReceiveStartupData
	{
		public string hash;
		public string[] maintenance;
		public string version; // app version
		public ConfigData config;
		public UserStartupData user;
		public TimerConfigData timers;
		public string activeMatchId;
	}
}
