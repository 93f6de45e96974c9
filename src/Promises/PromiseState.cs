/*
 * Promise lifecycle states; Pending is zero, the default.
 */
namespace Promises
{
    public enum PromiseState
    {
        Pending,
        Rejected,
        Resolved
    }
}
