/*
 * Shows a floating text label over a unit. Each call moves the popup to the unit's world position,
 * sizes and colors the label by the unit's role, and then runs a DOTween sequence that raises the
 * label, holds it, fades it out and hides it. Awake must run before any popup is shown, because it
 * caches the UnitVisuals component and the label's resting position. The startColor field links
 * the styling step to the fade.
 */
using DG.Tweening;
using Pelsara.Mirage.Graphics;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class StatusPopup : MonoBehaviour
    {
        [SerializeField] private TextMesh label;

        /// <summary>
        /// Resting local position cached in Awake; every popup starts from it, so each rise is
        /// exactly popHeight above it and never adds to an earlier rise.
        /// </summary>
        private Vector3 startPosition;

        [SerializeField] private float popHeight;
        
        [SerializeField] private float popTimeInSeconds;
        
        [SerializeField] private float popStayTimeInSeconds;

        /// <summary>
        /// Replaced by the role's color on each popup; the fade starts from it and keeps its RGB
        /// while alpha goes to 0.
        /// </summary>
        private Color startColor;

        [SerializeField] private float fadeTimeInSeconds;

        [SerializeField] private float instigatorCharacterSize;
        [SerializeField] private Color instigatorColor;

        [SerializeField] private float affectedCharacterSize;
        [SerializeField] private Color affectedColor;
        
        [HideInInspector] public UnitType unitType;

        private UnitVisuals unitVisuals;

        public enum UnitType
        {
            INSTIGATOR,
            AFFECTED
        }

        private void Awake()
        {
            unitVisuals = GetComponent<UnitVisuals>();
            startPosition = label.transform.localPosition;
            label.gameObject.SetActive(false);
            startColor = label.color;
        }

        public void ShowPopupText(string text, UnitType unitType = UnitType.INSTIGATOR)
        {
            transform.position = unitVisuals.WorldPosition;

            // The role picks both size and color; callers that omit it get the instigator style.
            switch (unitType)
            {
                case UnitType.INSTIGATOR:
                    label.characterSize = instigatorCharacterSize;
                    startColor = instigatorColor;
                    break;
                case UnitType.AFFECTED:
                    label.characterSize = affectedCharacterSize;
                    startColor = affectedColor;
                    break;
            }

            label.gameObject.SetActive(true);
            label.color = startColor;
            label.transform.localPosition = startPosition;
            label.text = text;
            Animate();
        }

        private void Animate()
        {
            // Steps run one after another: for example, 0.3 s to rise, 0.5 s to hold and 0.4 s to
            // fade hide the label after 1.2 s.
            var sequence = DOTween.Sequence();

            sequence.Append(label.transform.DOLocalMoveY(startPosition.y + popHeight, popTimeInSeconds));
            sequence.AppendInterval(popStayTimeInSeconds);
            sequence.Append(DOTween.To(() => startColor, x => label.color = x, new Color(startColor.r, startColor.g, startColor.b, 0), fadeTimeInSeconds));
            sequence.OnComplete(() => HidePopupText());
            sequence.Play();
        }

        private void HidePopupText()
        {
            label.gameObject.SetActive(false);
        }
    }
}
