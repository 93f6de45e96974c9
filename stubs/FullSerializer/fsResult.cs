// Stand-in for FullSerializer's fsResult: success or failure of a step, with its messages.
using System;
using System.Collections.Generic;

namespace FullSerializer
{
    /// <summary>
    /// Records whether a step succeeded, with its messages; adding two results fails if either
    /// failed and keeps both sets of messages, and a success that has messages counts as warned.
    /// </summary>
    public struct fsResult
    {
        public static readonly fsResult Success = new fsResult { succeeded = true };

        private bool succeeded;
        private List<string> messages;

        public bool Succeeded { get { return succeeded; } }
        public bool Failed { get { return !succeeded; } }
        public bool HasWarnings { get { return succeeded && messages != null && messages.Count > 0; } }
        public string FormattedMessages { get { return messages == null ? "" : string.Join(",\n", messages); } }

        public static fsResult Fail(string message)
        {
            return new fsResult { succeeded = false, messages = new List<string> { message } };
        }

        public static fsResult Warn(string message)
        {
            return new fsResult { succeeded = true, messages = new List<string> { message } };
        }

        /// <summary>
        /// Both must succeed; the messages of both are kept.
        /// </summary>
        public static fsResult operator +(fsResult a, fsResult b)
        {
            var all = new List<string>();
            if (a.messages != null) all.AddRange(a.messages);
            if (b.messages != null) all.AddRange(b.messages);
            return new fsResult { succeeded = a.succeeded && b.succeeded, messages = all };
        }

        public fsResult AssertSuccessWithoutWarnings()
        {
            if (Failed || HasWarnings)
                throw new Exception(FormattedMessages);
            return this;
        }
    }
}
