/*
 * Shows one played card as a clickable icon whose border takes the player's colour. A click opens
 * a big, player-outlined copy of the card in a detailed popup, but only between OnDisplay and
 * OnReset.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.UI.Windows;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Visualizers
{
    public class CardIconVisuals : DataVisualizer<CardPlayed>, IPointerClickHandler
    {
        private ServiceReference<VisualsManager> visualsManager;

        [SerializeField]
        private Image playerBorder = null;

        private bool active;

        private TileObject tileObject;

        protected override void OnInitialize(CardPlayed item)
        {
            this.playerBorder.color = item.Player.Color;

            // The board object is kept only when it still shows this same card, matched by CardId.
            if (item.Tile != null && item.Tile.TileObject != null && item.Tile.TileObject.CardTemplate.CardId == item.Card.CardId)
            {
                this.tileObject = item.Tile.TileObject;
            }
        }

        protected override void OnCreate()
        {

        }

        protected override void OnDisplay()
        {
            this.active = true;
            this.gameObject.SetActive(true);
        }

        protected override void OnReset()
        {
            this.active = false;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicks before OnDisplay or after OnReset do nothing.
            if (!this.active)
            {
                return;
            }

            CardVisuals cardVisuals = this.visualsManager.Reference.GetCardVisuals(this.Item.Card, CardVisuals.Size.Big);

            cardVisuals.Outline.SetColor(this.Item.Player.Color);
            cardVisuals.Outline.EnableOutline(true);

            // The popup is anchored to the card's last tile while its board object lives;
            // otherwise it uses this icon's world position.
            if (this.tileObject != null && this.tileObject.IsAlive)
            {
                DetailedCardPopupWindow.Show(cardVisuals, this.tileObject.LastTile, null);
            }
            else
            {
                DetailedCardPopupWindow.Show(cardVisuals, this.transform.position, null);
            }
        }


    }
}
