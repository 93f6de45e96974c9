/*
 * DOTween helpers: a tween on a TextMeshProUGUI's alpha, and a coroutine enumerator that waits
 * frame by frame for a tween to finish.
 */
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenExtensions
    {
        public static Tweener DOAlpha(this TextMeshProUGUI text, float alpha, float duration = 0.5f)
        {
            return DOTween.To(() => text.alpha, x => text.alpha = x, alpha, duration);
        }

        public static IEnumerator WaitForCompletionEnumerator(this Tween tween)
        {
            // The loop also ends once the tween is killed, because it is then no longer active, or
            // if the tween is null.
            while (tween != null && tween.IsActive() && !tween.IsComplete())
            {
                yield return null;
            }
        }
    }
}
