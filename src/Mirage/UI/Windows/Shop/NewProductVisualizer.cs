/*
 * Shows a store product by delegating to a prefab chosen from StoreOfferConfig. Each
 * initialization destroys the previous child, finds the config entry whose Id matches the product
 * ID, instantiates its VisualsPrefab as the first child, and passes the product to the
 * DataVisualizer found on it. Display and reset are forwarded to that child. A click starts
 * Item.Purchase, and only the failures listed in OnPurchaseError produce a popup.
 */
using System.Linq;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Configs.Shop;
using Pelsara.Mirage.Exceptions;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Widgets.Popups;
using Pelsara.Mirage.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Shop
{
    public class NewProductVisualizer : DataVisualizer<IProduct>
    {
        [SerializeField]
        private Button button;

        /// <summary>
        /// Null when there is no matching config or the prefab root has no DataVisualizer;
        /// OnDisplay and OnReset then do nothing.
        /// </summary>
        private DataVisualizer<IProduct> childVisualizer;

        private GameObject childVisual;

        private void Awake()
        {
            button.onClick.AddListener(OnClick);
            Create();
        }

        /// <summary>
        /// Re-initializing with a new product replaces the child rather than reusing it, so the old
        /// instance is destroyed first.
        /// </summary>
        protected override void OnInitialize(IProduct item)
        {
            if (childVisual != null)
            {
                Destroy(childVisual);
                childVisual = null;
            }
            childVisualizer = null;
            StoreOfferConfigItem config =
                  StoreOfferConfig.Values.FirstOrDefault(x => x.Id == this.Item.ProductId);
            // A product with no config entry hides this whole object instead of showing an empty
            // tile.
            if (config == null)
            {
                gameObject.SetActive(false);
                return;
            }

            GameObject visual = GameObject.Instantiate(config.VisualsPrefab, transform, false);
            childVisual = visual;
            // Moving the child to the first sibling position makes it draw behind the other UI
            // children of this object, such as the button.
            visual.transform.SetAsFirstSibling();

            // GetComponent searches only the instantiated root, so a DataVisualizer on a nested
            // object is not found and the tile is hidden.
            childVisualizer = visual.GetComponent<DataVisualizer<IProduct>>();

            if (childVisualizer == null)
            {
                this.gameObject.SetActive(false);
                return;
            }
            // The child is created before it is initialized, mirroring the Create call this class
            // makes in Awake.
            childVisualizer.Create();

            childVisualizer.Initialize(item);
        }

        protected override void OnDisplay()
        {
            if (childVisualizer == null)
            {
                return;
            }

            childVisualizer.Display();
        }

        protected override void OnReset()
        {
            if (childVisualizer == null)
            {
                return;
            }

            childVisualizer.Reset();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnClick();
        }

        private void OnClick()
        {
            Debug.Log("TRY to BUY: " + Item.Title);
            // Only failures reach OnPurchaseError; successful purchases get no handling here.
            this.Item.Purchase().Catch(this.OnPurchaseError);
        }

        /// <summary>
        /// Network errors of the seven listed types show nothing; any other network error type
        /// shows the server error popup. Store failures with the five listed reasons show the store
        /// error popup; other reasons and other exception types show nothing.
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
