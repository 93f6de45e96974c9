/*
 * Plays a fuse highlight for a collection card. Setup stores the card, then PlayFuse shows the
 * card frame and the particle groups that match the card's type and fires the animator trigger.
 * UpdateCardLevel later stops those particles and hands control back through the stored callback.
 * Setup must run before PlayFuse, because PlayFuse reads the card's type, and the callback passed
 * to PlayFuse is held until UpdateCardLevel runs.
 */
namespace Pelsara.Mirage.UI.Windows
{
  using System;
  using DG.Tweening;
  using Framework.Animations;
  using Framework.Attributes;
  using Mirage.Client.Cards;
  using Mirage.Configs.Cards;
  using UnityEngine;

  public class HighlightAnimatorController : MonoBehaviour
  {
    [SerializeField] private Animator highlightAnimator;

    [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)]
    private string highlightTrigger;

    [SerializeField] private GameObject simpleCardGameObject;
    [SerializeField] private GameObject healthCardGameObject;
    [SerializeField] private GameObject healthSpeedGameObject;

    [SerializeField] private ParticleSystem[] manaParticleSystems;
    [SerializeField] private ParticleSystem[] healthParticleSystems;
    [SerializeField] private ParticleSystem[] speedParticleSystems;

    [SerializeField, EnumAsIndex(typeof(Rarity))]
    private ParticleSystem[] cardLevelParticleSystems;

    [SerializeField] private Vector3[] levelPositioning;

    /// <summary>
    /// Set by Setup and read only by PlayFuse to choose which frame and particle groups to show.
    /// </summary>
    private CollectionCard card;
    private Action cardReadyTobeReplacedCallback;

    //Card must be readied for this to properly run
    public void Setup(CollectionCard targetCard)
    {
      card = targetCard;
    }

    //Must call setup
    public void PlayFuse(Action onCardReadyToBeReplaced)
    {
      cardReadyTobeReplacedCallback = onCardReadyToBeReplaced;

      // All three frames are switched off first so that only the one chosen below stays active,
      // even when the previous fuse was for another card type.
      simpleCardGameObject.SetActive(false);
      healthCardGameObject.SetActive(false);
      healthSpeedGameObject.SetActive(false);

      ToggleParticles(manaParticleSystems, true);

      // Spells get only mana particles, and buildings add health particles; every other card type
      // gets both health and speed particles on top of mana.
      switch (card.CardType)
      {
        case CardType.Spell:
          simpleCardGameObject.SetActive(true);
          break;
        case CardType.Building:
          healthCardGameObject.SetActive(true);
          ToggleParticles(healthParticleSystems, true);
          break;
        default:
          healthSpeedGameObject.SetActive(true);
          ToggleParticles(healthParticleSystems, true);
          ToggleParticles(speedParticleSystems, true);
          break;
      }

      highlightAnimator.SetTrigger(highlightTrigger);
    }

    /// <summary>
    /// Starts or stops every particle system in the array in order; an empty array does nothing.
    /// </summary>
    private void ToggleParticles(ParticleSystem[] particles, bool isOn)
    {
      for (var i = 0; i < particles.Length; i++)
      {
        ParticleSystem particleE = particles[i];

        if (isOn)
        {
          particleE.Play();
        }
        else
        {
          particleE.Stop();
        }
      }
    }

    public void UpdateCardLevel()
    {
      ToggleParticles(healthParticleSystems, false);
      ToggleParticles(manaParticleSystems, false);
      ToggleParticles(speedParticleSystems, false);

      cardReadyTobeReplacedCallback.Dispatch();
      // The callback is cleared after it is dispatched, so running this again before the next
      // PlayFuse cannot invoke the same callback a second time.
      cardReadyTobeReplacedCallback = null;
    }
  }
}
