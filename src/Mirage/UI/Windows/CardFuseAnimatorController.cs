using System;
using DG.Tweening;
using Pelsara.Mirage.Client.Cards;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows
{
    /// <summary>
    /// Plays a card's fusion: halfway through, the card is ready to be replaced by its next level;
    /// at the end the animation is done.
    /// </summary>
    public class CardFuseAnimatorController : MonoBehaviour
    {
        [SerializeField]
        private float fuseDuration = 1.5f;

        private CollectionCard card;
        private Sequence fuseSequence;

        public void Setup(CollectionCard card)
        {
            this.card = card;
        }

        public void Restart()
        {
            if (fuseSequence != null)
            {
                fuseSequence.Kill();
                fuseSequence = null;
            }
        }

        public void PlayFuseAnimation(Action onReady, Action onDone)
        {
            Restart();
            fuseSequence = DOTween.Sequence();
            fuseSequence.AppendInterval(fuseDuration * 0.5f);
            fuseSequence.AppendCallback(() => onReady.Dispatch());
            fuseSequence.AppendInterval(fuseDuration * 0.5f);
            fuseSequence.AppendCallback(() => onDone.Dispatch());
        }
    }
}
