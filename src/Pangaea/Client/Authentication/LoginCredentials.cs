/*
 * Serializable login fields; the service credentials are marked NonSerialized and are left out.
 */
using System;

namespace Pelsara.Pangaea.Client.Authentication
{
	[Serializable]
	public struct LoginCredentials
	{
		public string userId;
		public string password;
		public string udid;
		public string gameId;
		[NonSerialized]
		public ServiceCredentials service;
	}
}
