using Pelsara.Framework.Enums;
using UnityEngine;

namespace Pelsara.Mirage.UI
{
    /// <summary>
    /// A lore tip shown beside a card while matchmaking: the card, the tip's localisation key and
    /// how long it stays on screen.
    /// </summary>
    public class CardLoreDataItem : EnumItem
    {
        [SerializeField]
        private string cardID;
        [SerializeField]
        private string tip;
        [SerializeField]
        private float screenTime;

        public string CardID { get { return cardID; } }
        public string Tip { get { return tip; } }
        public float ScreenTime { get { return screenTime; } }
    }
}
