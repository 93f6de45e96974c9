/*
 * Shakes the rotation of a set of transforms with DOTween and toggles the shake on each Z key
 * press. StartObjectsShake stores one 60-second tweener per object in an array that Awake sizes to
 * match, and StopObjectsShake kills every stored tweener. The shake strength is strengthModifier
 * squared; for example, 2 gives 4.
 */
using DG.Tweening;
using UnityEngine;

namespace Pelsara.Mirage.Graphics
{
	public class EnvironmentAnimationController : MonoBehaviour
	{
		[SerializeField]
		private Transform[] affectedObjects;
		[SerializeField]
		public Vector3 strength;
		[SerializeField]
		public float strengthModifier;
		[SerializeField]
		public int frequency;
		[SerializeField]
		public float randomness;

		private Tweener[] activeTweens;

		private bool playing = false;

		private void Awake()
		{
			// Index i in this array holds the tween for affectedObjects[i].
			this.activeTweens = new Tweener[this.affectedObjects.Length];
		}

		private void Update()
		{
			if(Input.GetKeyDown(KeyCode.Z))
			{
				if(!this.playing)
				{
					this.playing = true;
					this.StartObjectsShake();
				}
				else
				{
					this.playing = false;
					this.StopObjectsShake();
				}
			}
		}

		public void StartObjectsShake()
		{
			for(int i = 0; i < this.affectedObjects.Length; ++i)
			{
				this.activeTweens[i] = this.affectedObjects[i].DOShakeRotation(60f,
					this.strengthModifier * this.strengthModifier,
					this.frequency,
					this.randomness, true);
			}
		}

		public void StopObjectsShake()
		{
			for(int i = 0; i < this.activeTweens.Length; ++i)
			{
				if(this.activeTweens[i] != null)
				{
					// Kill(false) stops the tween without jumping it to its end state.
					this.activeTweens[i].Kill(false);
				}
			}
		}
	}
}
