/*
 * Shows one account's statistics as text labels and raises OnSelectClicked with that account when
 * its select button is pressed. OnInitialize hooks the button, OnDisplay copies the item's numbers
 * into the labels, and OnReset unhooks the button and drops every subscriber.
 */
using Pelsara.Mirage.Account;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Visualizers
{
    public class AccountVisualizer : DataVisualizer<IAccountData>
    {
        #region events
        public event Action<IAccountData> OnSelectClicked;
        #endregion

        #region references
        [SerializeField]
        private TMP_Text uidLabel;
        [SerializeField]
        private TMP_Text levelLabel;
        [SerializeField]
        private TMP_Text rankLabel;
        [SerializeField]
        private TMP_Text cardsLabel;
        [SerializeField]
        private TMP_Text goldLabel;
        [SerializeField]
        private TMP_Text gemsLabel;
        [SerializeField]
        private TMP_Text fusionStonesLabel;
        [SerializeField]
        private Button selectButton;
        #endregion

        #region visual functions
        protected override void OnInitialize(IAccountData item)
        {
            // The listener stays attached until OnReset removes it, so a click between Initialize
            // and Reset reports whatever Item currently holds.
            selectButton.onClick.AddListener(OnSelectClick);
        }
        protected override void OnReset()
        {
            // Clearing the event here means whoever initializes this visualizer next starts with
            // no handlers left from its previous use.
            OnSelectClicked = null;
            selectButton.onClick.RemoveListener(OnSelectClick);
        }
        protected override void OnDisplay()
        {
            uidLabel.text = Item.UserId;
            levelLabel.text = Item.Level.ToString();
            rankLabel.text = Item.Rank.ToString();
            cardsLabel.text = Item.Cards.ToString();
            goldLabel.text = Item.Gold.ToString();
            gemsLabel.text = Item.Gems.ToString();
            fusionStonesLabel.text = Item.FusionStones.ToString();
        }
        #endregion

        #region event handling
        private void OnSelectClick()
        {
            OnSelectClicked.Dispatch(Item);
        }
        #endregion
    }
}
