/*
 * Newness flag plus a count of new copies.
 */
namespace Pelsara.Mirage.UI.Visualizers
{
    public interface IIsNew
    {
        bool IsNew { get; }
        int NewCopies { get; }
    }
}
