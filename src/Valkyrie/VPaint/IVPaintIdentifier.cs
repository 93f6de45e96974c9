/*
 * Identifier contract with its own equality check against another identifier.
 */
namespace Valkyrie.VPaint
{
    public interface IVPaintIdentifier
    {
        bool IsEqualTo(IVPaintIdentifier obj);
    }
}
