/*
 * Drives one card's reveal. DisplayCard swaps in pooled card visuals and any extra reward object
 * under a shared root and fills the rarity and kingdom labels. The show, highlight, details and
 * hide calls then set animator triggers for each stage. DisplayCard must run before ShowCardIn,
 * ShowHighlight and ShowCardDetails, because they read the card data it stores. HideCard keeps its
 * Routine in CurrentRoutine so a caller can wait for the hide to end, and orientation reaches the
 * animator as a float.
 */
using System.Collections;
using Pelsara.Framework.Animations;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Graphics;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CardVisuals = Pelsara.Mirage.UI.Visualizers.CardVisuals;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
	[RequireComponent(typeof(Animator))]
	public class CardOpeningAnimatorController : MonoBehaviour, IOnWindowInitialized
	{
		/// <summary>
		/// Seconds HideCardRoutine waits after the out trigger in portrait; the landscape value is
		/// used for every other orientation the window service reports.
		/// </summary>
		[SerializeField]
		private float portraitHideDuration = 1;

		[SerializeField]
		private float landscapeHideDuration = 2;
		private ServiceReference<ILocalizationService> localization;
		private ServiceReference<IWindowService> windowService;
		private ServiceReference<VisualsManager> visualsManager;

		// Serialized fields

		[SerializeField]
		private Animator animator;

		[SerializeField]
		[AnimatorParameter(AnimatorControllerParameterType.Trigger)]
		private string cardInParameter;

		[SerializeField]
		[AnimatorParameter(AnimatorControllerParameterType.Trigger)]
		private string highlightParameter;

		[SerializeField]
		[AnimatorParameter(AnimatorControllerParameterType.Trigger)]
		private string detailsParameter;

		[SerializeField]
		[AnimatorParameter(AnimatorControllerParameterType.Trigger)]
		private string outParameter;

		/// <summary>
		/// Receives the RewardContext value, cast to int, from SetContext.
		/// </summary>
		[SerializeField]
		[AnimatorParameter(AnimatorControllerParameterType.Int)]
		private string contextParameter;

		[SerializeField]
		[AnimatorParameter(AnimatorControllerParameterType.Float)]
		private string orientationParameter;

		[SerializeField]
		[AnimatorState]
		private string animateInState;

		[SerializeField]
		[AnimatorState]
		private string idleState;

		/// <summary>
		/// Parent of both the pooled card visual and the reward object; each is placed at its local
		/// origin with unit scale and no rotation.
		/// </summary>
		[SerializeField]
		private Transform cardVisualRooTransform;

		private Routine currentRoutine;

		[SerializeField]
		private Renderer spellCardHighlight;

		[SerializeField]
		private Renderer structureCardHighlight;

		[SerializeField]
		private Renderer unitCardHighlight;

		[SerializeField]
		private Renderer heroCardHighlight;

		[SerializeField]
		private Renderer wildcardCardHighlight;

		[SerializeField]
		private GameObject newCardLabel;

		[SerializeField]
		private TextMeshProUGUI rarityLabel;

		[SerializeField]
		private TextMeshProUGUI factionLabel;

		[SerializeField]
		private Image factionImage;

		[SerializeField]
		private ParticleSystem cardParticles;

		/// <summary>
		/// Searched by rarity in EnableHighlights; entry 0 supplies the fallback material, so the
		/// array needs at least one entry.
		/// </summary>
		[SerializeField]
		private RarityVisuals[] rarityVisuals;

		// Serialized type.
		[System.Serializable]
		private struct RarityVisuals
		{
			public Rarity Rarity;
			public Material highlightMaterial;
			public Color particleColor;
			public int particleRate;
		}

		/// <summary>
		/// Pooled visual currently shown, or null; it is released back to VisualsManager before the
		/// next card takes its place.
		/// </summary>
		private CardVisuals cardVisuals;
		private CardToRewardData displayedCard;
		/// <summary>
		/// Extra object from the last card data that had one; the reference is kept even when later
		/// data has none, so that object can be hidden.
		/// </summary>
		private GameObject rewardObject;

		// Properties.
		public Transform CardvisualsRootTransform => cardVisualRooTransform;
		public Routine CurrentRoutine => currentRoutine;

		// Callbacks.
		public void SetContext(RewardContext context)
		{
			animator.SetInteger(contextParameter, (int)context);
		}

		public void DisplayCard(CardToRewardData cardRewardData)
		{
			this.displayedCard = cardRewardData;

			// Turns off every type highlight so none from the previous card stays lit until
			// EnableHighlights picks one.
			DisableAllCardsShine();

			// Release the old visual.
			if (cardVisuals != null)
			{
				// Returns the old visual before fetching a new one, so at most one visual is held
				// at a time.
				visualsManager.Reference.ReleaseCardVisuals(cardVisuals);
				cardVisuals = null;
			}

			// Get new visual.
			if (cardRewardData.CardTemplate != null)
			{
				// With a null template nothing is fetched, and cardVisuals stays null after the
				// release above.
				cardVisuals = visualsManager.Reference.GetCardVisuals(cardRewardData.CardTemplate, CardVisuals.Size.Big);
				
				cardVisuals.transform.SetParent(cardVisualRooTransform, false);
				cardVisuals.transform.localScale = Vector3.one;
				cardVisuals.transform.localPosition = Vector3.zero;
				cardVisuals.transform.localRotation = Quaternion.identity;
			}

			// Configure visual.
			if (cardVisuals != null)
			{
				cardVisuals.gameObject.SetActive((cardRewardData.CardTemplate != null));
			}

			if (cardRewardData.RewardObject != null)
			{
				// A different previous object is only deactivated, not destroyed; the same object
				// passed again stays active and is placed again.
				if (this.rewardObject != null && this.rewardObject != cardRewardData.RewardObject)
				{
					this.rewardObject.SetActive(false);
				}
				this.rewardObject = cardRewardData.RewardObject;
				this.rewardObject.transform.SetParent(cardVisualRooTransform, false);
				this.rewardObject.transform.localScale = Vector3.one;
				this.rewardObject.transform.localPosition = Vector3.zero;
				this.rewardObject.transform.localRotation = Quaternion.identity;
				this.rewardObject.SetActive(true);
			}

			// Data without a reward object hides the previous object but keeps the reference to
			// it.
			if (this.rewardObject != null && cardRewardData.RewardObject == null)
			{
				this.rewardObject.SetActive(false);
			}

			UpdateInfoLabels(cardRewardData.CardRarity, cardRewardData.CardKingdom);
		}

		public IEnumerator ShowCardIn()
		{
			EnableHighlights();
			animator.SetTrigger(cardInParameter);
			// Completes once the animator enters the idle state.
			yield return animator.WaitForStateEnter(idleState);
		}

		public void ShowHighlight()
		{
			EnableHighlights();
			// Sets up the same highlight as ShowCardIn, but fires the highlight trigger and
			// returns without waiting.
			animator.SetTrigger(highlightParameter);
		}

		private void EnableHighlights()
		{
			var highlightMaterial = rarityVisuals[0].highlightMaterial;

			// The loop does not stop at a match, so with duplicate rarities the last entry wins.
			// If no entry matches, the particle color and rate keep their previous values.
			for (var i = 0; i < rarityVisuals.Length; i++)
			{
				if (rarityVisuals[i].Rarity == displayedCard.CardRarity)
				{
					highlightMaterial = rarityVisuals[i].highlightMaterial;
					cardParticles.startColor = rarityVisuals[i].particleColor;
					cardParticles.emissionRate = rarityVisuals[i].particleRate;
				}
			}

			// Only the renderer for the card's type is turned on and given the material; a type
			// outside these five cases lights nothing.
			switch (displayedCard.CardType)
			{
				case CardType.Spell:
					spellCardHighlight.gameObject.SetActive(true);
					spellCardHighlight.material = highlightMaterial;

					break;
				case CardType.Building:
					structureCardHighlight.gameObject.SetActive(true);
					structureCardHighlight.material = highlightMaterial;
					
					break;
				case CardType.Hero:
					heroCardHighlight.gameObject.SetActive(true);
					heroCardHighlight.material = highlightMaterial;
					
					break;
				case CardType.Unit:
					unitCardHighlight.gameObject.SetActive(true);
					unitCardHighlight.material = highlightMaterial;
					
					break;
				case CardType.Wildcard:
					wildcardCardHighlight.gameObject.SetActive(true);
					wildcardCardHighlight.material = highlightMaterial;
					break;
			}
		}

		public void ShowCardDetails()
		{
			if (windowService.Reference.GetOrientationID() == OrientationID.Portrait)
			{
				animator.SetFloat("Orientation", 0);
			}
			else
			{
				animator.SetFloat("Orientation", 1);
			}

			newCardLabel.SetActive(displayedCard.IsNewCard);

			animator.SetTrigger(detailsParameter);
		}

		private void UpdateInfoLabels(Rarity rarity, Kingdom kingdom)
		{
			// Wraps the upper-cased localized rarity name in a rich-text color tag; the
			// localization key is "rarity-" plus the enum name as written.
			var rarityColoredString = string.Format("<color={0}>{1}</color>", CardTemplate.RarityColors[rarity], localization.Reference.GetString("rarity-" + rarity.ToString()).ToUpper()); // Color the rarity string
			var kingdomFormat = localization.Reference.GetString("cardinfo_kingdom");
			var rarityFormat = localization.Reference.GetString("cardinfo_rarity");

			// The kingdom key uses the lower-cased enum name, so Kingdom.None gives
			// "kingdomshort-none". For None the label is still filled but then hidden.
			factionLabel.text = string.Format(kingdomFormat, localization.Reference.GetString("kingdomshort-" + kingdom.ToString().ToLower()).ToUpper());
			factionLabel.gameObject.SetActive(kingdom != Kingdom.None);

			// For None there is no icon lookup and the sprite is cleared.
			factionImage.sprite = (kingdom == Kingdom.None) ? null : kingdom.GetVisuals().SmallIcon;
			factionImage.gameObject.SetActive(kingdom != Kingdom.None);

			rarityLabel.text = string.Format(rarityFormat, rarityColoredString);
		}

		public Routine HideCard()
		{
			// Stored so CurrentRoutine lets a caller wait on the latest hide; each new call
			// replaces the reference.
			currentRoutine = Routine.Start(HideCardRoutine());
			return currentRoutine;
		}

		private IEnumerator HideCardRoutine()
		{
			animator.SetTrigger(outParameter);
			// The wait uses the fixed serialized durations, not the length of the animator state.
			var animationLength = (windowService.Reference.GetOrientationID() == OrientationID.Portrait) ? portraitHideDuration : landscapeHideDuration;
			yield return new WaitForSeconds(animationLength);
		}

		private void DisableAllCardsShine()
		{
			spellCardHighlight.gameObject.SetActive(false);
			structureCardHighlight.gameObject.SetActive(false);
			heroCardHighlight.gameObject.SetActive(false);
			unitCardHighlight.gameObject.SetActive(false);
			wildcardCardHighlight.gameObject.SetActive(false);
		}

		private IEnumerator WaitForUserInput(float delay = 0)
		{
			yield return new WaitForSeconds(delay);

			bool waiting = true;

			while (waiting)
			{
				if (Input.GetMouseButton(0))
				{
					waiting = false;
				}

				yield return null;
			}
		}

		public void OnWindowInitialized(Window window)
		{
			// Hides every type highlight when the window is set up.
			DisableAllCardsShine();
			// Both landscape orientations count as landscape here. Any other orientation
			// value sets 0.
			animator.SetFloat(orientationParameter, (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight) ? 1 : 0);
		} // End of method.
	} // End of class.
} // End of namespace.
