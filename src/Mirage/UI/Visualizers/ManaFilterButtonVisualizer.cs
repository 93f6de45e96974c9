/*
 * A toggle button for filtering by one mana cost, labelled with the item number. Each click flips
 * the enabled state, redraws the tick image and reports the cost and its new state through
 * OnClickEvent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Visualizers
{
    public class ManaFilterButtonVisualizer : DataVisualizer<int>
    {
        [SerializeField]
        private Button button;

        [SerializeField]
        private Text buttonText;

        [SerializeField]
        private Image toggle;

        public event Action<int, bool> OnClickEvent;

        private bool costEnabled = true;

        protected override void OnCreate()
        {
            // The listener is added once at creation rather than on each display, so repeated
            // displays never stack listeners.
            button.onClick.AddListener(DispatchOnClickEvent);
        }

        protected override void OnDisplay()
        {
            buttonText.text = Item.ToString();
            toggle.gameObject.SetActive(costEnabled);
        }

        private void DispatchOnClickEvent()
        {
            costEnabled = !costEnabled;
            Display();
            if (OnClickEvent != null)
            {
                OnClickEvent(Item, costEnabled);
            }
        }
    }
}
