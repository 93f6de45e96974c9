/*
 * Builds the exception message as "[code]: text" from a server error code and message, and keeps
 * the code as a NetworkErrorType.
 */
using UnityEngine;
using System;
using Pelsara.Mirage.Exceptions;

namespace Pelsara.Mirage.Exceptions {
	public class NetworkErrorException : Exception {
		public NetworkErrorType errorType;

		public NetworkErrorException(int errorCode, string errorMessage) : base(string.Format("[{0}]: {1}", errorCode, errorMessage)) {
			// For example, a code with no matching enum member gives UNKNOWN.
			if(Enum.IsDefined(typeof(NetworkErrorType), errorCode))
				errorType = (NetworkErrorType)errorCode;
			else errorType = NetworkErrorType.UNKNOWN;
		}
	}
}
