using System;
using DG.Tweening;
using Pelsara.Mirage.Client.Cards;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows
{
    /// <summary>
    /// Times the fuse of a card: the card is ready to be replaced by its next level halfway, and
    /// the fuse is done at the end.
    /// </summary>
    public class CardFuseAnimatorController : MonoBehaviour
    {
        [SerializeField]
        private float fuseDuration = 1f;

        private CollectionCard card;
        private Sequence sequence;

        public void Setup(CollectionCard targetCard)
        {
            card = targetCard;
        }

        public void Restart()
        {
            if (sequence != null)
            {
                sequence.Kill();
                sequence = null;
            }
        }

        public void PlayFuseAnimation(Action onCardReadyToBeReplaced, Action onDone)
        {
            Restart();
            sequence = DOTween.Sequence()
                .AppendInterval(fuseDuration / 2f)
                .AppendCallback(() => onCardReadyToBeReplaced.Dispatch())
                .AppendInterval(fuseDuration / 2f)
                .AppendCallback(() => onDone.Dispatch());
        }
    }
}
