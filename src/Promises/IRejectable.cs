/*
 * Anything that can be rejected with an exception.
 */
using System;

namespace Promises
{
    public interface IRejectable
    {
        void Reject(Exception ex);
    }
}
