/*
 * Displays one mana bar: cost and amount as text, and a bar whose height is scaled by the item's
 * size factor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Visualizers
{
    public class ManaBarVisualizer : DataVisualizer<ManaBarVisualizer.Data>
    {
        [SerializeField]
        private Image barImage;

        [SerializeField]
        private Text amountText, costText;

        protected override void OnDisplay()
        {
            // Multiplies the height the rect has at call time and keeps its width; for example, a
            // height of 100 with size 0.5 becomes 50.
            barImage.rectTransform.sizeDelta = new Vector2(barImage.rectTransform.sizeDelta.x, barImage.rectTransform.sizeDelta.y * Item.size);
            amountText.text = Item.amount.ToString();
            costText.text = Item.cost.ToString();
        }

        public class Data
        {
            public int cost, amount;
            public float size;
            public Data(int cost, int amount, float size)
            {
                this.cost = cost;
                this.amount = amount;
                this.size = size;
            }
        }
    }
}
