/*
 * Displays one shop product as a card with its title, description, boost labels and reward icons,
 * and a visuals prefab picked by product id; the buy button calls the product's purchase. The
 * DataVisualizer base supplies Item. OnInitialize decides whether the alternate button action
 * opens the product info window, and OnDisplay redraws the whole card. After spawning the visuals,
 * OnDisplay calls SetToWidth, which may move the title, description, timer and info icon into an
 * alternate header. For limited products, a per-frame routine compares the expiry with server time
 * and hides the card once it expires; OnReset stops that routine and both timers. OnPurchaseError
 * maps purchase failures to info popups.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Exceptions;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.Timers;
using Pelsara.Mirage.UI.Widgets.Popups;
using Pelsara.UI.Widgets.Generic;
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Shop
{
    public class ProductVisualizer : UI.Visualizers.DataVisualizer<IProduct>
    {
        #region References
        private ServiceReference<IWindowService> windowService;
        #endregion

        #region Properties
        [SerializeField]
        private TextMeshProUGUI title;
        [SerializeField]
        private TextMeshProUGUI description;
        [SerializeField]
        private TimerDisplay timer;
        [SerializeField]
        private GameObject timerObject;
        [SerializeField]
        private Image infoIcon;

        /// <summary>
        /// Second set of header widgets, used instead of the main ones when the spawned visuals ask
        /// for a min width other than defaultMinWidth; OnDisplay empties and hides them first, so
        /// every redraw starts from the main layout.
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI titleAlt;
        [SerializeField]
        private TextMeshProUGUI descriptionAlt;
        [SerializeField]
        private TimerDisplay timerAlt;
        [SerializeField]
        private GameObject timerObjectAlt;
        [SerializeField]
        private GameObject headerAlt;
        [SerializeField]
        private Image infoIconAlt;

        [SerializeField]
        private Transform offerVisualsParent;
        [SerializeField]
        private LayoutElement layoutElement;
        [SerializeField]
        private Button button;
        [SerializeField]
        private AlternateButton alternateButton;

        /// <summary>
        /// The old title and discount icon are shown only when Item.IsBoosted; oldTitleLabel gets
        /// the first reward's amount and discountLabel gets BoostLabel.
        /// </summary>
        [SerializeField] private GameObject oldTitle;
        [SerializeField] private TextMeshProUGUI oldTitleLabel;
        [SerializeField] private GameObject discountIcon;
        [SerializeField] private TextMeshProUGUI discountLabel;
        
        [SerializeField] private UI.Visualizers.RewardVisualizer resourceVisualizer;

        private ServiceReference<TimerService> timerService;
        private ServiceReference<ILocalizationService> localization;

        /// <summary>
        /// Held so that a redraw or a reset can stop the running expiry watcher before another one
        /// starts.
        /// </summary>
        private Routine timerUpdateRoutine;
        /// <summary>
        /// The prefab's own min width, taken once in Awake; OnDisplay restores it and SetToWidth
        /// compares against it.
        /// </summary>
        private float defaultMinWidth;
        /// <summary>
        /// The visuals instance this card currently owns; it is destroyed before a replacement is
        /// made.
        /// </summary>
        private GameObject offerVisuals;
        #endregion

        private void Awake()
        {
            // Awake runs once per object, so reusing the card through Initialize and Display never
            // adds a second listener.
            button.onClick.AddListener(OnBuyClicked);
            if (layoutElement != null)
            {
                // Captured before any display so that width changes made by SetToWidth can be
                // undone on the next redraw.
                defaultMinWidth = layoutElement.minWidth;
            }
            Create();
        }

        private void OnBuyClicked()
        {
            Debug.Log("TRY to BUY: " + Item.Title);
            // Only failures are handled here, by OnPurchaseError.
            Item.Purchase().Catch(OnPurchaseError);
        }

        protected override void OnInitialize(IProduct item)
        {
            // && binds tighter than ||, so this reads (Main and Limited) or Packs: a limited Main
            // offer or any Packs product gets the info action and icon, and an unlimited Main
            // product gets neither.
            if (Item.Category == ShopCategory.Main && Item.Limited ||
                Item.Category == ShopCategory.Packs)
            {
                alternateButton.AlternateAction = () =>
                {
                    ProductInfoWindow.Show(item);
                };

                if (infoIcon != null)
                {
                    infoIcon.gameObject.SetActive(true);
                }
            }
            else
            {
                // Cleared explicitly because cards are reused; otherwise the action would still
                // open the info window for a previous product.
                alternateButton.AlternateAction = null;
                if (infoIcon != null)
                {
                    infoIcon.gameObject.SetActive(false);
                }
            }
        }

        protected override void OnDisplay()
        {
            // Finds the offer config whose Id equals the product id; when none matches it is null
            // and no visuals prefab is spawned below.
            var configItem = Framework.Enums.Enum<Pelsara.Mirage.Configs.Shop.StoreOfferConfigItem>.Values.FirstOrDefault(x => x.Id == Item.ProductId);

            if (title != null)
            {
                title.text = Item.Title;
            }

            if (description != null)
            {
                description.text = Item.Description;
            }

            if (timerObject != null)
            {
                timerObject.gameObject.SetActive(Item.Limited);
            }

            if (oldTitle != null)
            {
                oldTitle.SetActive(Item.IsBoosted);
            }

            if (discountIcon != null)
            {
                discountIcon.SetActive(Item.IsBoosted);
            }

            if (oldTitleLabel != null)
            {
                // Reads Rewards[0] whatever IsBoosted is, so a product with no rewards needs this
                // label left unassigned.
                oldTitleLabel.text = localization.Reference.LocalizeNumber(Item.Rewards[0].Amount);
            }

            if (discountLabel != null)
            {
                discountLabel.text = Item.BoostLabel;
            }

            // The steps from here to the alternate info icon put the card back in its main layout;
            // SetToWidth may switch it again once the new visuals exist.
            if (titleAlt != null)
            {
                titleAlt.text = "";
            }

            if (descriptionAlt != null)
            {
                descriptionAlt.text = "";
            }

            if (headerAlt != null)
            {
                headerAlt.SetActive(false);
            }

            if (layoutElement != null)
            {
                layoutElement.minWidth = defaultMinWidth;
            }

            if (timerObjectAlt != null)
            {
                timerObjectAlt.gameObject.SetActive(false);
            }

            if (infoIconAlt != null)
            {
                infoIconAlt.gameObject.SetActive(false);
            }

            // Any routine from an earlier display is stopped first so only one watches the expiry;
            // both timer displays count down to Item.Expiration.
            if (Item.Limited)
            {
                if (timerUpdateRoutine != null)
                {
                    timerUpdateRoutine.Stop();
                }

                timerUpdateRoutine = Routine.Update(UpdateTimer);

                if (timer != null)
                {
                    timer.StartTimer(Item.Expiration);
                }

                if (timerAlt != null)
                {
                    timerAlt.StartTimer(Item.Expiration);
                }
            }

            if (resourceVisualizer != null)
            {
                // Every reward goes to the same single visualizer in turn, so it ends up showing
                // the last one; with three rewards, Rewards[2] remains.
                for (int i = 0; i < Item.Rewards.Count; i++)
                {
                    resourceVisualizer.Initialize(Item.Rewards[i]);
                    resourceVisualizer.Display();
                }
            }

            if (offerVisuals != null)
            {
                Destroy(offerVisuals);
                offerVisuals = null;
            }

            if (offerVisualsParent != null && configItem != null)
            {
                // A fresh visuals instance is created on each display; the previous one is
                // destroyed above.
                offerVisuals = GameObject.Instantiate(configItem.VisualsPrefab, offerVisualsParent, false);
                SetToWidth(offerVisuals);
            }

            // A limited product whose expiry is already before the current server time gets a
            // non-interactable buy button.
            if (Item.Limited && Item.Expiration < timerService.Reference.CurrentServerTime)
            {
                button.interactable = false;
            }
        }

        /// <summary>
        /// Without a LayoutElement on the visuals, or with a min width equal to defaultMinWidth,
        /// the main layout stays. Otherwise the card takes the visuals' min width: with a default
        /// of 300 and visuals at 600, the card becomes 600 wide, the title and description are
        /// copied into the alternate header and the main fields are emptied. This branch uses the
        /// alt fields, timerObject and infoIcon without null checks, so they must be assigned.
        /// </summary>
        private void SetToWidth(GameObject go)
        {
            var layoutElement = go.GetComponent<LayoutElement>();

            if (layoutElement == null)
            {
                return;
            }

            if (layoutElement.minWidth != defaultMinWidth)
            {
                this.layoutElement.minWidth = layoutElement.minWidth;
                descriptionAlt.text = description.text;
                titleAlt.text = title.text;

                headerAlt.SetActive(true);
                timerObject.SetActive(false);

                timerObjectAlt.SetActive(Item.Limited);
                // The info icon state chosen in OnInitialize moves to the alternate icon before
                // the main icon is hidden.
                infoIconAlt.gameObject.SetActive(infoIcon.gameObject.activeSelf);
                infoIcon.gameObject.SetActive(false);

                description.text = "";
                title.text = "";
            }
        }

        /// <summary>
        /// Runs every frame while the routine is active; once the remaining time is zero or less,
        /// it stops itself and deactivates the whole card.
        /// </summary>
        private void UpdateTimer()
        {
            if ((Item.Expiration - timerService.Reference.CurrentServerTime).TotalSeconds <= 0.0)
            {
                if (timerUpdateRoutine != null)
                {
                    timerUpdateRoutine.Stop();
                }

                timerUpdateRoutine = null;
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Stops the expiry routine and both timers so a reused card stops counting for its
        /// previous product.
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

            if (timerAlt != null)
            {
                timerAlt.Reset();
            }
        }

        private void OnPurchaseError(Exception exception)
        {
            // Stays null for the failures that should show nothing.
            InfoPopupConfigItem popup = null;

            if (exception is NetworkErrorException networkException) 
            {
                switch (networkException.errorType) 
                {
                    // These server errors show no popup; any other NetworkErrorType shows the
                    // server purchase error popup.
                    case NetworkErrorType.MIRAGE_ALREADY_PURCHASED:
                    case NetworkErrorType.MIRAGE_PURCHASE_LIMIT:
                    case NetworkErrorType.MIRAGE_STORE_NO_REWARD:
                    case NetworkErrorType.STEAM_ORDER_NOT_FOUND:
                    case NetworkErrorType.STEAM_ORDER_INVALID:
                    case NetworkErrorType.STEAM_ORDER_ALREADY_FINALIZED:
                    case NetworkErrorType.STEAM_UNKNOWN_PRODUCT:
                    case NetworkErrorType.STEAM_STORE_ERROR:
                        break;
                    default:
                        popup = InfoPopupConfigItem.PurchaseErrorServer;
                        break;
                }
            } 
            else if (exception is PurchaseFailureException purchaseFailureException) 
            {
                // Only these reasons show the store error popup; other reasons, such as
                // UserCancelled, show nothing, and so does any exception of another type.
                switch (purchaseFailureException.reason) 
                {
                    case PurchaseFailureReason.PurchasingUnavailable:
                    case PurchaseFailureReason.ExistingPurchasePending:
                    case PurchaseFailureReason.ProductUnavailable:
                    case PurchaseFailureReason.PaymentDeclined:
                    case PurchaseFailureReason.Unknown:
                        popup = InfoPopupConfigItem.PurchaseErrorStore;
                        break;
                }
            }

            if (popup != null) 
            {
                popup.Data.Show();
            }
        }
    }
}
