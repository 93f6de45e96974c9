/*
 * Drives the on-board visuals for one player's base. Start registers it with the visuals manager
 * under its serialized player type, creates it, and then binds it to the first Base on the game
 * board whose controller has that player type. Creation collects every child TileObjectResultTask,
 * and initialization passes the bound Base to each of them, so Create must run before Initialize.
 * The attack, destroy and gate methods drive the gate particle systems, the animator parameters
 * and the audio contexts.
 */
using DG.Tweening;
using Pelsara.Framework.Animations;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Client.Tasks;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;

namespace Pelsara.Mirage.Graphics
{
	public class BaseVisuals : DataVisualizer<Base>
	{
		[SerializeField]
		private PlayerType playerType;
		[SerializeField]
		private ParticleSystem[] gateParticles;

		[SerializeField]
		private Animator animator;
		[SerializeField, AnimatorParameter(AnimatorControllerParameterType.Bool)]
		private string attackAnimationBool;
		[SerializeField]
		private AudioContext onHitAudio;
		[SerializeField]
		private AudioContext onDestroyAudio;
		[SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)]
		private string destroyAnimationTrigger;
		[SerializeField, AnimatorState]
		private string destroyAnimationState;

		private ServiceReference<VisualsManager> visualsManager;
		private ServiceReference<IGameService> gameService;

		private TileObjectResultTask[] resultTasks;
		private int activeGate;

		/// <summary>
		/// Registration and creation happen before the board scan, so the result tasks exist by the
		/// time Initialize forwards the Base to them.
		/// </summary>
		private void Start()
		{
			this.visualsManager.Reference.SetBaseVisuals(this, this.playerType);
			this.Create();

			for(int i = 0; i < this.gameService.Reference.GameBoard.Count; i++)
			{
				var tile = this.gameService.Reference.GameBoard[i];
				if(tile.TileObject != null && tile.TileObject is Base)
				{
					var @base = tile.TileObject as Base;
					if(@base.Controller.GetPlayerType() == this.playerType)
					{
						this.Initialize(@base);
						// The scan stops at the first matching Base; if none matches, the visuals
						// stay created but uninitialized.
						return;
					}
				}
			}
		}

		private void OnDestroy()
		{
			this.OnReset();
		}

		protected override void OnCreate()
		{
			this.resultTasks = this.GetComponentsInChildren<TileObjectResultTask>();
			for(int i = 0; i < this.resultTasks.Length; i++)
			{
				this.resultTasks[i].Create();
			}
		}

		protected override void OnInitialize(Base target)
		{
			for(int i = 0; i < this.resultTasks.Length; i++)
			{
				this.resultTasks[i].Initialize(target);
			}
		}

		/// <summary>
		/// The gate index must be valid for gateParticles, and it is stored so that
		/// DeactivateAttack stops the same gate.
		/// </summary>
		public void ActivateAttack(int gate)
		{
			this.activeGate = gate;
			this.gateParticles[gate].Play();
			this.onHitAudio.Play();
			this.animator.SetBool(this.attackAnimationBool, true);
		}

		/// <summary>
		/// Only the gate from the most recent ActivateAttack is stopped.
		/// </summary>
		public void DeactivateAttack()
		{
			this.gateParticles[this.activeGate].Stop();
			this.animator.SetBool(this.attackAnimationBool, false);
		}

		/// <summary>
		/// Returns a routine that completes when the animator finishes the destroy state.
		/// </summary>
		public Routine DestroyAnimation()
		{
			this.animator.SetTrigger(this.destroyAnimationTrigger);
			this.onDestroyAudio.Play();
			return this.animator.WaitForStateFinish(this.destroyAnimationState);
		}

		public void ActivateAllGates()
		{
			for(int i = 0; i < this.gateParticles.Length; i++)
			{
				this.gateParticles[i].Play();
			}
		}

		public void DeactivateAllGates()
		{
			for(int i = 0; i < this.gateParticles.Length; i++)
			{
				this.gateParticles[i].Stop();
			}
		}
	}
}
