/*
 * Displays a WildcardOffer entirely through the behavior inherited from DailyOfferVisualizer,
 * adding nothing of its own.
 */
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;

namespace Pelsara.Mirage.UI.Windows.Shop
{
    public class WildcardOfferVisualizer : DailyOfferVisualizer<WildcardOffer>
    {

    }
}
