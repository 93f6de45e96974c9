using System;

namespace Pelsara.Pangaea.Client.Requests
{
    /// <summary>
    /// A failed request: Type is the HTTP status or the client-side state, ErrorCode the server's
    /// code when it sent one.
    /// </summary>
    public class RequestException : Exception
    {
        public StatusCode Type { get; private set; }
        public ErrorCode ErrorCode { get; private set; }

        public RequestException(StatusCode type, string message) : this(type, ErrorCode.UNKNOWN, message)
        {
        }

        public RequestException(StatusCode type, ErrorCode errorCode, string message) : base(message)
        {
            Type = type;
            ErrorCode = errorCode;
        }
    }
}
