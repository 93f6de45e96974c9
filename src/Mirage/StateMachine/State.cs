/*
 * Base state exposing enter and exit events; Enter and Exit raise their event first, then call the
 * overridable EnterState or ExitState hook. IsCurrentState can only be set from within its own
 * assembly, as StateMachine does.
 */
using System;

namespace Pelsara.Mirage.StateMachine
{
	public abstract class State
	{
		public event Action OnEnterEvent;
		public event Action OnExitEvent;

		public bool IsCurrentState { get; internal set; }

		public void Enter()
		{
			DispatchOnEnterEvent();
			EnterState();
		}

		protected virtual void EnterState() { }

		public void Exit()
		{
			DispatchOnExitEvent();
			ExitState();
		}

		protected virtual void ExitState() { }

		protected void DispatchOnEnterEvent()
		{
			if (OnEnterEvent != null)
			{
				OnEnterEvent();
			}
		}

		protected void DispatchOnExitEvent()
		{
			if (OnExitEvent != null)
			{
				OnExitEvent();
			}
		}
	}
}
