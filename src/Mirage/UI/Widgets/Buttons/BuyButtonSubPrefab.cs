/*
 * A SubPrefab typed to BuyButton that adds no members.
 */
using Pelsara.Framework.SubPrefab;

namespace Pelsara.Mirage.UI.Widgets.Buttons
{
    public class BuyButtonSubPrefab : SubPrefab<BuyButton>
    {
    }
}
