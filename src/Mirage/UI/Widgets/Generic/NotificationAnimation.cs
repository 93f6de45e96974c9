/*
 * Animates a notification badge: each time it is enabled, the badge and its exclamation mark pop
 * in from zero scale, and when pulsate is set the mark then throbs in an endless loop. Disabling
 * pauses the loop and jumps both sequences to their end.
 */
using DG.Tweening;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class NotificationAnimation : MonoBehaviour
    {
        private Sequence openSequence;
        private Sequence loopSequence;

        [SerializeField]
        private bool pulsate = true;

        [SerializeField]
        private Transform exclamation;

        /// <summary>
        /// Both sequences are built once and kept alive with SetAutoKill(false), so OnEnable and
        /// OnDisable can restart or complete them repeatedly. They are built in Awake, which Unity
        /// calls before the first OnEnable.
        /// </summary>
        private void Awake()
        {
            openSequence = DOTween.Sequence();
            openSequence.SetAutoKill(false);
            openSequence.Insert(0, transform.DOScale(Vector3.zero, 0));
            openSequence.Insert(0, exclamation.DOScale(Vector3.zero, 0));
            // The body grows from 0.1 s to 0.6 s and the mark from 0.35 s to 0.85 s, so the mark
            // pops in after the body.
            openSequence.Insert(.1f, transform.DOScale(Vector3.one, .5f).SetEase(Ease.OutBack));
            openSequence.Insert(.35f, exclamation.DOScale(Vector3.one, .5f).SetEase(Ease.OutBack));

            // pulsate is read only here, so changing it after Awake does not add or remove the
            // loop.
            if (pulsate)
            {
                openSequence.OnComplete(OnOpenComplete);
            }

            loopSequence = DOTween.Sequence();
            loopSequence.SetAutoKill(false);
            loopSequence.SetLoops(-1);
            loopSequence.Insert(0, exclamation.DOScale(Vector3.one, 0));
            loopSequence.Insert(.5f, exclamation.DOScale(Vector3.one * 1.2f, .75f).SetEase(Ease.InOutSine));
            loopSequence.Insert(1.5f, exclamation.DOScale(Vector3.one, 1.15f).SetEase(Ease.InOutSine));
            // One cycle grows the mark to 1.2 from 0.5 s to 1.25 s, shrinks it back from 1.5 s to
            // 2.65 s, then rests until 3.15 s.
            loopSequence.AppendInterval(.5f);
        }

        public void OnDisable()
        {
            loopSequence.Complete();
            loopSequence.Pause();

            openSequence.Complete();
        }

        public void OnEnable()
        {
            openSequence.Restart();
        }

        private void OnOpenComplete()
        {
            loopSequence.Restart();
        }
    }
}
