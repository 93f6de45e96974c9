/*
 * Cycles through card lore entries in random order while the window is shown. Each pass picks an
 * entry that has not been shown yet from a pool of all CardLoreDataItem values, refilling the pool
 * once it is empty. It loads that card's large background sprite, fills in the localized name and
 * lore, and fades and slides them in. After the entry's ScreenTime it slides them out, unloads the
 * sprite and resets the display. The routine starts in OnWindowShown and is stopped on hide.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Enums;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.UI.Visualizers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Matchmaking
{
    public class MatchmakingCardLoreVisualizer : DataVisualizer<IVisualizableAsCard>, IOnWindowShown, IOnWindowHide
    {
        [SerializeField] private Image cardArtImage;
                
        [SerializeField] private TextMeshProUGUI cardTitle;
        [SerializeField] private TextMeshProUGUI cardLore;

        private ServiceReference<ICardConfigManager> cardConfigService;
        private ServiceReference<ILocalizationService> localization;
        private ServiceReference<VisualsManager> visualsManager;
        /// <summary>
        /// Entries still to be shown in the current cycle; each pick is removed from it.
        /// </summary>
        private readonly List<CardLoreDataItem> cardLoreList = new List<CardLoreDataItem>();

        private Routine showCardRoutine;

        public void OnWindowHide()
        {
            if (showCardRoutine != null && showCardRoutine.Running)
            {
                showCardRoutine.Stop();
            }
        }

        public void OnWindowShown()
        {
            showCardRoutine = Routine.Start(ShowCardEnumerator(), this);
        }

        /// <summary>
        /// Restores the starting state for each entry: the art is transparent, the texts are empty
        /// and faded out, and both texts sit at x = -20. Tweening them to 0 slides them in from the
        /// left.
        /// </summary>
        private void ResetDisplay()
        {
            cardArtImage.color = new Color(1f, 1f, 1f, 0f);
            cardTitle.text = string.Empty;
            cardLore.text = string.Empty;
            cardTitle.rectTransform.anchoredPosition = new Vector2(-20f, 384);
            cardLore.rectTransform.anchoredPosition = new Vector2(-20f, 141);
            cardTitle.alpha = 0f;
            cardLore.alpha = 0f;
        }

        private IEnumerator ShowCardEnumerator()
        {
            ResetDisplay();

            // Kept across loop passes so the last shown entry can be left out after a refill.
            var randomCardLore = (CardLoreDataItem)null;

            while (true)
            {
                if (cardLoreList.Count == 0)
                {
                    cardLoreList.AddRange(Enum<CardLoreDataItem>.Values);
                }

                // Only matters just after a refill, since otherwise the previous pick was already
                // removed. It stops the same lore from showing twice in a row across a cycle
                // boundary.
                if (randomCardLore != null && cardLoreList.Contains(randomCardLore))
                {
                    cardLoreList.Remove(randomCardLore);
                }

                randomCardLore = cardLoreList.Random();
                cardLoreList.Remove(randomCardLore);

                // The lore entry only carries a CardID; art and name come from the card template.
                var cardTemplate = cardConfigService.Reference.GetCardTemplate(randomCardLore.CardID);

                // The sprite is loaded with this component as owner and released with the matching
                // Unload(this) once the entry has gone.
                cardArtImage.sprite = cardTemplate.Visuals.CardBackgroundBig.Get(this);
                // The name key is the template's LocalizationKey with "-name" appended.
                cardTitle. text = localization.Reference.GetString($"{cardTemplate.LocalizationKey}-name");
                cardLore. text = localization.Reference.GetString( randomCardLore.Tip);

                // fade in background
                cardArtImage.DOFade(1f, 0.5f);

                // Timing: the art fades over 0.5s, the title starts at 0.25s and the lore at 0.5s,
                // so the pieces arrive staggered.
                yield return new WaitForSeconds(0.25f);

                // Slide card title
                cardTitle.rectTransform.DOAnchorPosX(0f, 0.5f);
                cardTitle.DOAlpha(1f, 0.25f);

                yield return new WaitForSeconds(0.25f);

                // slide card lore
                cardLore.rectTransform.DOAnchorPosX(0f, 0.5f);
                cardLore.DOAlpha(1f, 0.25f);

                // Holds the fully shown entry for its own ScreenTime.
                yield return new WaitForSeconds(randomCardLore.ScreenTime);

                // fade out background
                cardArtImage.DOFade(0f, 0.5f);

                // slide card title
                cardTitle.rectTransform.DOAnchorPosX(20f, 0.5f);
                cardTitle.DOAlpha(0f, 0.25f);

                yield return new WaitForSeconds(0.25f);

                // slide card lore
                cardLore.rectTransform.DOAnchorPosX(20f, 0.5f);
                cardLore.DOAlpha(0f, 0.25f);

                // The lore slide-out starts 0.25s after the art fade and lasts 0.5s, ending 0.75s
                // in; this wait brings the total to 0.75s, so every tween has finished before the
                // sprite is unloaded.
                yield return new WaitForSeconds(0.5f);

                cardTemplate.Visuals.CardBackgroundBig.Unload(this);

                // Snaps the texts back to x = -20 with zero alpha, ready for the next entry.
                ResetDisplay();
            }
        }
    }
}
