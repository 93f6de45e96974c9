/*
 * A tutorial speech balloon with a title, description and optional image that pops in and fades
 * out. Show and Hide each replace the running DOTween sequence, killing the old one first so a
 * pending Hide callback cannot deactivate a balloon that was just shown again. Both sequences run
 * on unscaled time, so the balloon animates even when Time.timeScale is 0.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Tutorial
{
    public class TextBalloon : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup canvasGroup;
        [SerializeField]
        private TextMeshProUGUI titleText;
        [SerializeField]
        private TextMeshProUGUI descriptionText;
        /// <summary>
        /// Optional; SetContent skips it when unassigned.
        /// </summary>
        [SerializeField]
        private Image image;
        

        private ServiceReference<ILocalizationService> localization = new ServiceReference<ILocalizationService>(null);

        /// <summary>
        /// With localized true, title and description are treated as keys and looked up through the
        /// localization service.
        /// </summary>
        public void SetContent(string title, Sprite sprite, string description, bool localized = false)
        {
            if (localized)
            {
                title = localization.Reference.GetString(title);
                description = localization.Reference.GetString(description);
            }

            if (this.image != null)
            {
                this.image.sprite = sprite;
                // The image object is hidden whenever no sprite is given.
                this.image.gameObject.SetActive(this.image.sprite != null);
            }

            this.titleText.text = title;
            this.descriptionText.text = description;
        }

        /// <summary>
        /// Replaces only the description, with no localization lookup.
        /// </summary>
        public void SetDescription(string description)
        {
            this.descriptionText.text = description;
        }

        private Sequence balloonTween;

        public void Show()
        {
            if(this.balloonTween != null)
            {
                this.balloonTween.Kill();
            }

            gameObject.SetActive(true);
            // Alpha is reset before the tween so the balloon never flashes at full opacity.
            this.canvasGroup.alpha = 0;

            transform.localScale = Vector3.one * 0.8f;
            // Scales from 0.8 to 1 with an OutBack overshoot while fading in, both over 0.2 s.
            this.balloonTween = DOTween.Sequence().
                        Append(transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack)).
                        Join(canvasGroup.DOFade(1, 0.2f)).
                        SetUpdate(true).Play();
        }

        public void Hide()
        {
            if (this.balloonTween != null)
            {
                this.balloonTween.Kill();
            }

            // Scale snaps to 0.8 and the scale tween holds it there while alpha fades to 0.
            transform.localScale = Vector3.one * 0.8f;
            this.balloonTween = DOTween.Sequence().
                  Append(transform.DOScale(Vector3.one * 0.8f, 0.2f)).
                  Join(canvasGroup.DOFade(0, 0.2f)).AppendCallback(()=> {

                  // Deactivates only after the fade; killing this sequence in Show stops it from
                  // running.
                  gameObject.SetActive(false);

              }).
              SetUpdate(true).Play();
        }
    }
}
