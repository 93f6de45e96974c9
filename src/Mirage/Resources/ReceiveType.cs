/*
 * How a resource amount arrived: Earned at zero, or Bought.
 */
namespace Pelsara.Mirage.Resources
{
    public enum ReceiveType
    {
        Earned,
        Bought
    }
}
