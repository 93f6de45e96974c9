/*
 * Puts a card's large background on this object's Image while it is enabled and releases it on
 * disable, passing itself as the owner to both Get and Unload.
 */
using UnityEngine;
using UnityEngine.UI;
using Pelsara.Mirage.UI.CardVisualization;

namespace Pelsara.Mirage.UI.Widgets.Popups
{
    [RequireComponent(typeof(Image))]
    public class PopupHeaderImage : MonoBehaviour
    {
        [SerializeField] CardVisualsDataItem card;

        private void OnEnable()
        {
            this.GetComponent<Image>().sprite = this.card.CardBackgroundBig.Get(this);
        }
        private void OnDisable()
        {
            this.card.CardBackgroundBig.Unload(this);
        }

    }
}
