/*
 * Exposes two events that StateMachine.DoTransition raises around a state switch:
 * OnStartTransitionEvent after the old state has exited, OnEndTransitionEvent after currentState
 * changes but before the new state is entered.
 */
using System;

namespace Pelsara.Mirage.StateMachine
{
	public abstract class Transition
	{
		public event Action OnStartTransitionEvent;
		public event Action OnEndTransitionEvent;

		public void FireInOldState()
		{
			DispatchOnFireInOldStateEvent();
		}

		protected void DispatchOnFireInOldStateEvent()
		{
			if (OnStartTransitionEvent != null)
			{
				OnStartTransitionEvent();
			}
		}

		public void FireInNewState()
		{
			DispatchOnFireInNewStateEvent();
		}

		protected void DispatchOnFireInNewStateEvent()
		{
			if (OnEndTransitionEvent != null)
			{
				OnEndTransitionEvent();
			}
		}
	}
}
