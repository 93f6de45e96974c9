using System;
using Pelsara.Mirage.Multiplayer;

namespace Pelsara.Mirage.UI.Windows.GameplayEndSequence
{
	/// <summary>
	/// A step of the end of a match: it gets the match's update, then runs and calls
	/// sequenceFinished when done.
	/// </summary>
	public interface IGameplayEndSequence
	{
		void SetupUserDataUpdate(UserDataUpdate userDataUpdate);

		void OnStartSequence(Action sequenceFinished);
	}
}
