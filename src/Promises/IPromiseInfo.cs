/*
 * Identifies a promise by a numeric Id and a name.
 */
namespace Promises
{
    public interface IPromiseInfo
    {
        int Id { get; }
        string Name { get; }
    }
}
