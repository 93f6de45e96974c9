/*
 * Settable promise that resolves with a value or rejects.
 */
namespace Promises
{
    public interface IPendingPromise<PromisedT> : IRejectable
    {
        void Resolve(PromisedT value);
    }
}
