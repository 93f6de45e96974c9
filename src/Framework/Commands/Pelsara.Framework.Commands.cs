/*
 * Undoable commands that execute or revert asynchronously and report completion through a
 * callback, plus a service that queues commands and runs them forward or backward.
 */
using System;

namespace Pelsara.Framework.Commands
{
	public interface ICommand
	{
		void Execute(Action callback);

		void Revert(Action callback);
	}

	public interface ICommandService
	{
		bool DidDoRevert
		{
			get;
		}

		void AddCommand(ICommand command);

		void Execute(bool autoMoveNext, Action callback);

		void Revert(bool autoMoveNext, Action callback);

		void ClearExecuteQueue();

		void ClearRevertQueue();
	}
}
