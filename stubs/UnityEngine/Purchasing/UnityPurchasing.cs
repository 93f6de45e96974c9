// Stands in for Unity IAP's product (only named by the analytics' purchase reports so far).
namespace UnityEngine.Purchasing
{
    public class Product
    {
    }
}
