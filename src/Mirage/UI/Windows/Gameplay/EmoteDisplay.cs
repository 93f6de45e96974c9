/*
 * Plays an emote inside a speech bubble as one DOTween sequence. The sequence waits, loads each
 * image's sprite and starts the animator state, scales the bubble in and reveals the images. It
 * then calls onFinished, holds for 2.8s, clears and unloads the sprites, and scales the bubble
 * out. An emote that arrives while the previous sequence is still running waits for that
 * sequence's remaining time, so emotes queue instead of overlapping.
 */
using DG.Tweening;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Graphics.EmoteVisualization;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
    public class EmoteDisplay : MonoBehaviour, IOnWindowShow
    {
        [SerializeField]
        private Vector3 bubbleScale = Vector3.one;

        [SerializeField]
        private Image bubble;

        [SerializeField]
        private Image[] images;

        [SerializeField]
        private Animator animator;

        private Sequence previousSequence;

        public void OnWindowShow()
        {
            // The bubble starts each window show at zero scale, hidden until an emote plays.
            bubble.transform.localScale = Vector3.zero;
        }

        public void ShowEmote(EmoteVisualsDataItem emote, TweenCallback onFinished = null)
        {
            Sequence sequence = DOTween.Sequence();
            float startDelay = 0.1f;
            // Example: a first emote has 0.1 + 0.35 + 2.8 + 0.2 = 3.45s in total. If 1.0s of it
            // has elapsed, the new one waits 3.45 - 1.0 + 0.1 = 2.55s.
            if (previousSequence != null && !TweenExtensions.IsComplete(previousSequence))
            {
                startDelay = TweenExtensions.Duration(previousSequence, false) - TweenExtensions.Elapsed(previousSequence, false) + 0.1f;
            }
            Debug.Log("Startdelay: " + startDelay);
            TweenSettingsExtensions.AppendInterval(sequence, startDelay);
            TweenSettingsExtensions.AppendCallback(sequence, delegate
            {
                bubble.transform.localScale = Vector3.zero;
                for (int i = 0; i < images.Length; i++)
                {
                    Image image = images[i];
                    image.sprite = null;
                    image.transform.localScale = Vector3.zero;
                    // Images beyond the emote's asset count stay empty and at zero scale.
                    if (i < emote.AnimationAssets.Length)
                    {
                        Sprite sprite = emote.AnimationAssets[i].Get(image);
                        image.sprite = sprite;
                        // The sprite's pixel pivot is converted to the normalized pivot the
                        // RectTransform expects. Example: pivot (32, 16) on a 64×64 rect gives
                        // (0.5, 0.25).
                        image.rectTransform.pivot = new Vector2(sprite.pivot.x / sprite.textureRect.width, sprite.pivot.y / sprite.textureRect.height);
                    }
                }
                animator.Play(emote.StateName);
            });
            TweenSettingsExtensions.Append(sequence, TweenSettingsExtensions.SetEase(ShortcutExtensions.DOScale(bubble.transform, bubbleScale, 0.35f), Ease.OutBack));
            TweenSettingsExtensions.AppendCallback(sequence, delegate
            {
                for (int i = 0; i < images.Length; i++)
                {
                    // Only images that received a sprite are revealed.
                    if (i < emote.AnimationAssets.Length)
                    {
                        images[i].transform.localScale = bubbleScale;
                    }
                }
            });
            // onFinished runs after the bubble has scaled in and before the 2.8s hold; it may be
            // null.
            TweenSettingsExtensions.AppendCallback(sequence, onFinished);
            TweenSettingsExtensions.AppendInterval(sequence, 2.8f);
            TweenSettingsExtensions.AppendCallback(sequence, delegate
            {
                for (int j = 0; j < images.Length; j++)
                {
                    Image image = images[j];
                    image.sprite = null;
                    image.transform.localScale = Vector3.zero;
                    if (j < emote.AnimationAssets.Length)
                    {
                        // Each Unload pairs with the Get above that used the same image as owner.
                        emote.AnimationAssets[j].Unload(image);
                    }
                }
            });
            TweenExtensions.Play(sequence);
            // Final step: the bubble shrinks back to zero over 0.2s.
            TweenSettingsExtensions.Append(sequence, TweenSettingsExtensions.SetEase(ShortcutExtensions.DOScale(bubble.transform, Vector3.zero, 0.2f), Ease.InBack));
            previousSequence = sequence;
        }
    }
}
