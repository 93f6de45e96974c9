/*
 * Pooled world-space icon that shows for a fixed duration, either bare or with a number. Show and
 * ShowValue each return a promise that resolves after duration seconds, so callers can chain the
 * next step. Despawn hands the object back to its pool and returns an already-resolved promise.
 */
using Pelsara.Framework.Animations;
using Pelsara.Pooling;
using Promises;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.Graphics.AbilityGraphics
{
  public class EffectIcon : MonoBehaviour, IOnPool
  {
    [SerializeField]
    private GameObject spriteAnchor;
    [SerializeField]
    private TextMeshPro textMesh;
    [SerializeField]
    private string textSortingLayer;
    [SerializeField]
    private Animation iconAnimation;

    private DG.Tweening.Tween tween;

    [SerializeField]
    private float duration = 1.0f;
    [SerializeField]
    private ParticleSystem effect;

    public void OnPool()
    {

    }

    private void Start()
    {
      // An empty string leaves the text renderer's sorting layer unchanged.
      if(this.textSortingLayer.Length > 0)
      {
        this.textMesh.renderer.sortingLayerName = this.textSortingLayer;
      }
    }

    /// <summary>
    /// Hides the number text, so only the icon appears for the duration.
    /// </summary>
    public IPromise Show()
    {
      if(this.textMesh != null)
      {
        this.textMesh.gameObject.SetActive( false );
      }

      return Animate();
    }

    /// <summary>
    /// Shows the value as text, plays the icon animation, and resolves after duration seconds. For
    /// example, a value of 3 shows "3" for the default 1.0 seconds.
    /// </summary>
    public IPromise ShowValue(int value)
    {
	  this.textMesh.text = value.ToString();
      this.textMesh.gameObject.SetActive( true );
      this.iconAnimation.Play();

      return Animate();
    }

	public void HideTextMesh()
	{
      this.textMesh.gameObject.SetActive( false );
	}

	public void PlayAbilityEffect()
	{
	  if (this.effect != null)
	  {
		this.effect.Play();
  	  }
	}

    private IPromise Animate()
    {
      return Promise.RoutineWaitForSeconds(this.duration);
    }
	
    /// <summary>
    /// Returns a resolved promise so the call can sit inside a promise chain next to Show.
    /// </summary>
    internal IPromise Despawn()
    {
      GetComponent<PoolMember>().Despawn();

      return Promise.Resolved();
    }
  }
}
