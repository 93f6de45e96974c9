/*
 * Shop tabs; None is -1 and Main is the zero default.
 */
namespace Pelsara.Mirage.IAP
{
    public enum ShopCategory
    {
        None = -1,
        Main = 0,
        Packs = 1,
        SoftCurrency = 2, //gold
        HardCurrency = 3  //gems
    }
}
