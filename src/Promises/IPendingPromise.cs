/*
 * Settable promise without a value: resolve it, or reject it through IRejectable.
 */
namespace Promises
{
    public interface IPendingPromise : IRejectable
    {
        void Resolve();
    }
}
