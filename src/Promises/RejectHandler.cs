/*
 * Pairs a rejection callback with an IRejectable target.
 */
using System;

namespace Promises
{
    public struct RejectHandler
    {
        public Action<Exception> callback;
        public IRejectable rejectable;
    }
}
