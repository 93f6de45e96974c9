/*
 * Offer card with a countdown for limited products. It shows the title and description, and opens
 * the product info window on click. OnInitialize starts a per-frame routine and the timer display;
 * once the server time passes the expiry, the routine stops and hides the card's parent object.
 * OnReset stops both so a reused card stops counting.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.Timers;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Widgets.Popups;
using Pelsara.UI.Widgets.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Shop
{
    public class TimedSpecialOfferVisualizer : DataVisualizer<IProduct>, IPointerClickHandler
    {
        #region References
        private ServiceReference<Framework.UserInterface.IWindowService> windowService;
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
        #endregion

        #region Services
        private ServiceReference<TimerService> timerService;
        private ServiceReference<ILocalizationService> localization;
        #endregion

        private Routine timerUpdateRoutine;

        protected override void OnInitialize(IProduct item)
        {
            // The routine and timer start at initialize, not at display, so redrawing the same
            // item doesn't restart them.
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
            }
        }

        /// <summary>
        /// Stops the expiry watcher and the timer display; Initialize is what starts them again.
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

        protected override void OnDisplay()
        {
            title.text = Item.Title;
            description.text = Item.Description;
            // The timer is shown only for limited products.
            timerObject.gameObject.SetActive(Item.Limited);
        }

        private void UpdateTimer()
        {
            // When the remaining time is zero or less, the routine stops itself and the parent
            // object is deactivated, not this component's own object.
            if ((Item.Expiration - timerService.Reference.CurrentServerTime).TotalSeconds <= 0.0)
            {
                if (timerUpdateRoutine != null)
                {
                    timerUpdateRoutine.Stop();
                }

                timerUpdateRoutine = null;
                transform.parent.gameObject.SetActive(false);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            ProductInfoWindow.Show(Item);
        }
    }
}
