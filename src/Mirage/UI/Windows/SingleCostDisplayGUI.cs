/*
 * Shows a single price with its currency icon and hides it when the amount is zero or less. It
 * compares the price with the player's balance in the chosen currency. When funds fall short, the
 * text takes the insufficient colour and the icon drops to half opacity.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Data;
using Pelsara.Mirage.Resources;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows
{
    public class SingleCostDisplayGUI : MonoBehaviour
    {

        [SerializeField] private Image icon = null;

        [SerializeField] private TextMeshProUGUI amountText = null;

        [SerializeField] private Type currenctyType = Type.Gold;

        [SerializeField] private Color insufficientFundsTextColor;

        [SerializeField] private Color sufficientFundsTextColor;

        private int playerAmount = 0;

        private int displayAmount = 0;

        private enum Type { Gold, Wildcards };

        private ServiceReference<IResourceService> resourceService = default(ServiceReference<IResourceService>);



        public void Show(int amount)
        {
            // The balance, colours and text below are still updated while the object is hidden.
            this.gameObject.SetActive(amount > 0);

            // Gold is the enum's first member, with value 0, so any other setting reads the
            // wildcard balance.
            playerAmount = currenctyType == 0 ? resourceService.Reference.GetAmount<Gold>() : resourceService.Reference.GetAmount<WildCard>();
            displayAmount = amount;

            // Affordable means the balance is at least the cost. With 80 gold and a cost of 100,
            // the text takes the insufficient colour and the icon is dimmed; with exactly 100 it
            // is shown normally.
            amountText.color = playerAmount >= displayAmount ? sufficientFundsTextColor : insufficientFundsTextColor;
            icon.color = playerAmount >= displayAmount ? Color.white : new Color(1.0f, 1.0f, 1.0f, 0.5f);

            amountText.text = displayAmount.ToString();
            
        }



    }
}
