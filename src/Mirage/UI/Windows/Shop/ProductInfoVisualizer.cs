/*
 * Fills a product detail view and drives its buy button. The button listener and Create are set up
 * when the owning window initializes. OnDisplay writes the title and a whitespace-collapsed
 * description, shows the countdown for limited products, and starts a per-frame routine that
 * disables the button once the product expires. One frame later it hides empty content groups and
 * the divider. Purchase failures map to popups exactly as in NewProductVisualizer.
 */
using System.Text.RegularExpressions;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Exceptions;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.UI.Widgets.Generic;
using Pelsara.Mirage.UI.Widgets.Popups;
using Pelsara.Mirage.Utilities;
using Pelsara.Mirage.Timers;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Shop
{
    public class ProductInfoVisualizer : DataVisualizer<IProduct>, IOnWindowInitialized
    {
        private ServiceReference<TimerService> timerService = new ServiceReference<TimerService>(ServiceLocatorRelativeTo.Scene);
        private ServiceReference<ILocalizationService> localization = new ServiceReference<ILocalizationService>(ServiceLocatorRelativeTo.Scene);

        /// <summary>
        /// title, description, timer and timerObject are null-checked before use and may be left
        /// unassigned. button, visualsGroup, footerGroup and divider are used without checks.
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI title;
        [SerializeField]
        private TextMeshProUGUI description;
        [SerializeField]
        private TimerDisplay timer;
        [SerializeField]
        private GameObject timerObject;
        [SerializeField]
        private Button button;

        // visuals
        [SerializeField]
        private CardContentDisplay cardContent;
        [SerializeField]
        private GuaranteedDropsDisplay[] guaranteedDrops;
        [SerializeField]
        private CurrencyContentDisplay currencyContent;
        [SerializeField]
        private DropChancesDisplay dropChances;

        [SerializeField]
        private GameObject divider;
        [SerializeField]
        private Transform visualsGroup;
        [SerializeField]
        private Transform footerGroup;
    
        /// <summary>
        /// Per-frame routine that watches expiry. It is stopped before each new display and by
        /// UpdateTimer once the product has expired.
        /// </summary>
        private Routine timerUpdateRoutine;

        /// <summary>
        /// Setup happens here rather than in Awake, so the buy button has no listener until the
        /// owning window calls this.
        /// </summary>
        public void OnWindowInitialized(Window window)
        {
            Create();
            button.onClick.AddListener(OnBuyClicked);
        }

        private void OnBuyClicked()
        {
            Debug.Log("TRY to BUY: " + Item.Title);
            this.Item.Purchase().Catch(this.OnPurchaseError);
        }

        protected override void OnDisplay()
        {
            if (title != null)
            {
                title.text = Item.Title;
            }
              
            if (description != null)
            {
                string newDescription = Item.Description;
                // A description containing "-LEAGUE-" hides the description object, but its text
                // is still updated below.
                bool hasleagueid = Item.Description.Contains("-LEAGUE-");
                description.gameObject.SetActive(!hasleagueid);
                // Example: "Two\t\nwords" becomes "Two  words" after the first replace, and the
                // second replace collapses the run of spaces to "Two words".
                newDescription = Regex.Replace(newDescription, @"\t|\n|\r", " ");
                newDescription = Regex.Replace(newDescription, @" +", " ");
                description.text = newDescription;
            }
               
            if (timerObject != null)
            {
                timerObject.gameObject.SetActive(Item.Limited);
            }

            // Stopping the old routine first keeps a redisplay from leaving two routines polling
            // the same button.
            if (timerUpdateRoutine != null)
            {
                timerUpdateRoutine.Stop();
            }
            if (Item.Limited)
            {
                timerUpdateRoutine = Routine.Update(this.UpdateTimer);
                if (timer != null)
                {
                    timer.StartTimer(Item.Expiration);
                }
            }

            // The group check waits one frame, so it sees the children's active state as it stands
            // then rather than during this call. Each group shows only if it has active children,
            // and the divider shows only when both groups are visible.
            Routine.WaitForNumberOfFrames(1, () =>
            {
                visualsGroup.gameObject.SetActive(visualsGroup.HasActiveChildren());
                footerGroup.gameObject.SetActive(footerGroup.HasActiveChildren());

                divider.SetActive(visualsGroup.gameObject.activeSelf && footerGroup.gameObject.activeSelf);
            });

            
            // Only limited products can be expired. An expiration one second before the current
            // server time disables the button, while an exact match leaves it enabled until
            // UpdateTimer runs.
            bool expired = Item.Limited && Item.Expiration < timerService.Reference.CurrentServerTime;

            button.interactable = !expired;
        }

        private void UpdateTimer()
        {
            // Runs every frame while the routine lives. Once the remaining time reaches zero or
            // less, the routine stops itself and the button is disabled.
            if (Item.Expiration.Subtract(timerService.Reference.CurrentServerTime).TotalSeconds <= 0)
            {
                if (timerUpdateRoutine != null)
                {
                    timerUpdateRoutine.Stop();
                }
                timerUpdateRoutine = null;

                button.interactable = false;
            }
        }

        /// <summary>
        /// Stops the expiry routine and resets the timer display, so a recycled visualizer does not
        /// keep counting down for the previous product.
        /// </summary>
        protected override void OnReset()
        {
            if (timerUpdateRoutine != null)
            {
                timerUpdateRoutine.Stop();
            }
            if (timer != null)
            {
                timer.Reset();
            }
        }


        /// <summary>
        /// Listed network error types are silent, and any other network error shows the server
        /// error popup. The five listed store reasons show the store error popup; anything else
        /// shows nothing.
        /// </summary>
        private void OnPurchaseError(System.Exception exception)
        {
            if (exception is NetworkErrorException)
            {
                NetworkErrorException networkException = exception as NetworkErrorException;
                switch (networkException.errorType)
                {
                    case NetworkErrorType.MIRAGE_ALREADY_PURCHASED:
                    case NetworkErrorType.MIRAGE_PURCHASE_LIMIT:
                    case NetworkErrorType.MIRAGE_NO_PRODUCT:
                    case NetworkErrorType.MIRAGE_SERVER_ERROR:
                    case NetworkErrorType.MIRAGE_STORE_NO_REWARD:
                    case NetworkErrorType.STEAM_UNKNOWN_PRODUCT:
                    case NetworkErrorType.STEAM_STORE_ERROR:
                        break;
                    default:
                        InfoPopupConfigItem.PurchaseErrorServer.Data.Show();
                        break;
                }
            }
            else if(exception is PurchaseFailureException)
            {
                PurchaseFailureException purchaseException = exception as PurchaseFailureException;
                switch (purchaseException.reason)
                {
                    case PurchaseFailureReason.ExistingPurchasePending:
                    case PurchaseFailureReason.PaymentDeclined:
                    case PurchaseFailureReason.ProductUnavailable:
                    case PurchaseFailureReason.PurchasingUnavailable:
                    case PurchaseFailureReason.Unknown:
                        InfoPopupConfigItem.PurchaseErrorStore.Data.Show();
                        break;
                }
            }
        }
    }
}
