/*
 * Shows a card's ability text in one of two forms, chosen by the card's current visual size. A Big
 * card gets the full TextMeshPro description. Any other size gets a stack of placeholder bars
 * whose widths follow the description's length. loadedSize remembers which size was last laid out,
 * so LoadDescription does nothing until the size changes or OnInitialize/OnReset set it back to
 * None. OnCardVisualsChange swaps in new CardVisuals, clears that cache and reloads, while
 * OnDisplay only reloads.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.UI.Visualizers;
using Scripts.Implementation.Graphics.CardVisualization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.CardVisualization
{
    public class AbilityDisplay : DataVisualizer<IVisualizableAsCard>, IOnCardVisualsChange
    {
        /// <summary>
        /// How many description characters one placeholder bar stands for; it is also the divisor
        /// of the width ratio, so it must stay above zero.
        /// </summary>
        [SerializeField]
        int charactersPerLine = 30;
        /// <summary>
        /// Width of a bar holding almost no characters; a full bar gets maxWidthLine and partial
        /// bars are interpolated between the two.
        /// </summary>
        [SerializeField]
        float minWidthLine = 100;
        [SerializeField]
        float maxWidthLine = 400;
        [SerializeField]
        float randomWidthScale = 50;

        [SerializeField]
        private TextMeshProUGUI description;
        [SerializeField]
        private GameObject smallDescription;
        [SerializeField]
        private LayoutElement[] descriptionLines;

        [SerializeField]
        int textSizeDefault = 28;
        [SerializeField]
        int textSizeWeb = 32;

        [SerializeField]
        private CardVisuals cardVisuals;
        CardVisuals.Size loadedSize;

        private ServiceReference<ILocalizationService> localization;

        protected override void OnInitialize(IVisualizableAsCard item)
        {
            description.fontSize = textSizeDefault;

            // None lets the next LoadDescription lay the text out instead of returning early, as
            // long as the card's current size is not None itself.
            loadedSize = CardVisuals.Size.None;
        }

        public void OnCardVisualsChange(CardVisuals cardVisuals)
        {
            // The order matters: store the new visuals, clear the cached size, then load, so the
            // layout is rebuilt against the new size.
            this.cardVisuals = cardVisuals;
            OnReset();

            LoadDescription();
        }

        protected override void OnDisplay()
        {
            LoadDescription();
        }

        void LoadDescription()
        {
            if (Item == null)
            {
                return;
            }

            // Skips the work when this size is already shown; OnReset and OnInitialize clear the
            // cache to force a rebuild.
            if (loadedSize == cardVisuals.CurrentSize)
            {
                return;
            }

            if (Item.Ability != null)
            {
                gameObject.SetActive(true);
            }
            else
            {
                // A card without an ability hides both forms but still records the size, so later
                // calls at that size return early.
                description.gameObject.SetActive(false);
                smallDescription.SetActive(false);
                loadedSize = cardVisuals.CurrentSize;
                return;
            }

            if (cardVisuals.CurrentSize == CardVisuals.Size.Big)
            {
                ShowBigDescription();
            }
            else
            {
                ShowSmallDescription();
            }

            loadedSize = cardVisuals.CurrentSize;
        }

        void ShowBigDescription()
        {
            description.gameObject.SetActive(true);
            smallDescription.SetActive(false);
            string abilityDescription = Item.Ability.Description;
            description.SetText(abilityDescription);
        }

        /// <summary>
        /// Turns on the bar container and sizes one bar per charactersPerLine characters. With the
        /// default values (30 per line, widths 100 to 400), a 70-character text gives bars of 400,
        /// 400 and 200 (10/30 of the way), and every bar after those is hidden.
        /// </summary>
        void ShowSmallDescription()
        {
            description.gameObject.SetActive(false);
            smallDescription.SetActive(true);

            int charactersTotal = Item.Ability.Description.Length;

            for (int i = 0; i < descriptionLines.Length; i++)
            {
                if (charactersTotal <= 0)
                {
                    descriptionLines[i].gameObject.SetActive(false);
                }
                else
                {
                    descriptionLines[i].gameObject.SetActive(true);
                    // Fraction of a full line that this bar holds, capped at 1; the float cast
                    // keeps the division from truncating to 0.
                    float percentage = (float)Mathf.Min(charactersTotal, charactersPerLine) / charactersPerLine;

                    float width = Mathf.Lerp(minWidthLine, maxWidthLine, percentage);
                    descriptionLines[i].preferredWidth = width;
                    // May go negative on the last partial line, which hides every bar after it.
                    charactersTotal -= charactersPerLine;
                }
            }
        }

        protected override void OnReset()
        {
            loadedSize = CardVisuals.Size.None;
        }
    }
}
