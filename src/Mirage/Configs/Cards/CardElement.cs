/*
 * Card fields numbered from 1, so zero matches no named element.
 */
namespace Pelsara.Mirage.Configs.Cards
{
    public enum CardElement
    {
        Name = 1,
        Cost = 2,
        Type = 3,
        Speed = 4,
        Power = 5,
        Level = 6,
    }
}
