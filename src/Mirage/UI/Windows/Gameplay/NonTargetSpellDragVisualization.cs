/*
 * Gives a dragged spell card without a target its feedback: particles, an outline color and an
 * animator state while the card is over the field. When the window initializes, one particle clone
 * is created per distinct visuals ID and cached with its outline color. SetCardDragVisuals then
 * chooses which clone and color later calls use. The field enter and exit handlers play or stop
 * those effects and move the card. PlayCard either submits the card to the game service or rejects
 * it.
 */
using Pelsara.Framework.Animations;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.UI.CardVisualization;
using Pelsara.Mirage.UI.Visualizers;
using DG.Tweening;
using Promises;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
	public class NonTargetSpellDragVisualization : MonoBehaviour, IOnWindowInitialized, ICardDragVisualization
	{
		[System.Serializable]
		public class CardDragVisuals
		{
			[SerializeField] private CardVisualsDataItem cardVisualsID = null;
			[SerializeField] private ParticleSystem spellParticles = null;
			[SerializeField] private Color outlineColor;

			public CardVisualsDataItem CardVisualsID => cardVisualsID;
			public ParticleSystem SpellParticles => spellParticles;
			public Color OutlineColor => outlineColor;
		}

		/// <summary>
		/// Both maps are keyed by the same IDs and filled together, so an ID found in one is always
		/// found in the other.
		/// </summary>
		private readonly Dictionary<CardVisualsDataItem, ParticleSystem> cardDragParticles = new Dictionary<CardVisualsDataItem, ParticleSystem>();
		private readonly Dictionary<CardVisualsDataItem, Color> cardDragOutlines = new Dictionary<CardVisualsDataItem, Color>();

		[SerializeField] private CardDragVisuals[] cardDragVisuals = null;
		[SerializeField] private ParticleSystem spellActiveParticle = null;
		/// <summary>
		/// Not serialized; it takes a value only through SetCardDragVisuals.
		/// </summary>
		private Color spellActiveColor;
		[SerializeField] private Transform cardDragVisualsRoot = null;
		[SerializeField] private Transform cardAnimationRoot = null;
		[SerializeField] private Animator animator = null;
		[SerializeField, AnimatorParameter(AnimatorControllerParameterType.Bool)] private string inFieldBool;
		[SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)] private string playTrigger;
		[SerializeField, AnimatorState] private string playState;

		private readonly ServiceReference<IGameService> gameService;
		

		public void SetCardDragVisuals(CardVisualsDataItem cardVisualsID)
		{
			// An unknown ID leaves the previous particle and color in place.
			if(cardDragParticles.ContainsKey(cardVisualsID))
			{
				spellActiveParticle = cardDragParticles[cardVisualsID];
				spellActiveColor = cardDragOutlines[cardVisualsID];
			}
		}

		public void OnWindowInitialized(Window window)
		{
			// Stops the particle assigned in the inspector before any drag begins.
			spellActiveParticle.Stop(true);

			for(int i = 0; i< cardDragVisuals.Length; i++)
			{
				CardVisualsDataItem cardVisualsID = cardDragVisuals[i].CardVisualsID;
				// Duplicate IDs are skipped, so the first entry for an ID wins.
				if(!cardDragParticles.ContainsKey(cardVisualsID))
				{
					GameObject visuals = Object.Instantiate<GameObject>(cardDragVisuals[i].SpellParticles.gameObject);
					// Assigning parent keeps the world pose, so local position, rotation and scale
					// are reset afterwards to place the clone exactly at the root.
					visuals.transform.parent = cardDragVisualsRoot;
					visuals.transform.localPosition = Vector3.zero;
					visuals.transform.localRotation = Quaternion.identity;
					visuals.transform.localScale = Vector3.one;
					cardDragParticles.Add(cardVisualsID, visuals.GetComponent<ParticleSystem>());
					cardDragOutlines.Add(cardVisualsID, cardDragVisuals[i].OutlineColor);
				}
			}
		}

		/// <summary>
		/// These visuals need no work at drag start or during the drag itself.
		/// </summary>
		public void OnBeginDrag(Vector3 dragPosition, CardVisuals cardVisuals)
		{
		}

		public void OnDrag(Vector3 dragPosition, CardVisuals cardVisuals)
		{
		}

		public void OnFieldEnter(CardVisuals cardVisuals)
		{
			spellActiveParticle.Play(true);
			cardVisuals.Outline.SetColor(spellActiveColor);
			// Over 0.1 seconds, moves the card to 280 units above the animation root at 0.8 scale.
			cardVisuals.AnimateTo(0.1f, cardAnimationRoot, Vector3.up * 280, Vector3.one * 0.8f, false);
			animator.SetBool(inFieldBool, true);
		}

		public void OnFieldExit(CardDragPointer pointer, CardVisuals cardVisuals)
		{
			spellActiveParticle.Stop(true);
			cardVisuals.Outline.ResetColor();
			animator.SetBool(inFieldBool, false);
			// Hands the card back to the pointer so it returns to the drag position.
			pointer.AnimateToTransform(cardVisuals);
		}

		public IPromise PlayCard(CardVisuals cardVisuals)
		{
			Card card = cardVisuals.Item as Card;
			if(card.IsCardPlayable())
			{
				// The in-field flag is cleared only after the play state finishes, so the play
				// animation is not cut short.
				animator.SetTrigger(playTrigger);
				animator.WaitForStateFinish(playState, ()=>
				{
					animator.SetBool(inFieldBool, false);
				});
				return gameService.Reference.PlayCard(card);
			}

			// The card is not playable, so the flag is cleared at once and the caller gets a
			// rejected promise.
			animator.SetBool(inFieldBool, false);
			return Promise.Rejected(null);
		}

		public void Cancel()
		{
			// Cancel stops only the particles. Outline and animator state are left as they are.
			spellActiveParticle.Stop(true);
		}
	}
}
