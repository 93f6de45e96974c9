/*
 * Keeps an ordered stack of windows with the newest last: Push skips only an immediate repeat,
 * RemoveLast drops the newest occurrence, and PeekGroup lists a group's windows newest first.
 */
using System.Collections.Generic;

namespace Pelsara.Framework.UserInterface
{
	public class WindowHistory
	{
		private List<Window> history = new List<Window>();

		public void Push(Window window)
		{
			// Only the top entry is compared, so a window can appear several times if others were
			// pushed in between.
			if (history.Count > 0 && history[history.Count - 1] == window)
			{
				return;	
			}
			
			history.Add(window);
		}

		public void RemoveLast(Window window)
		{
			for (int i = history.Count - 1; i >= 0; i--)
			{
				if (history[i] == window)
				{
					history.RemoveAt(i);
					break;
				}
			}
		}

		public Window Peek()
		{
			if (history.Count == 0)
			{
				return null;
			}
			
			return history[history.Count - 1];
		}

		public List<Window> PeekGroup(WindowGroup group)
		{
			List<Window> peekList = new List<Window>();
			
			if (group == null)
			{
				return peekList;	
			}
			
			for (int i = history.Count - 1; i >= 0; i--)
			{
				// Scanning from the end with Contains keeps each window once, at its most recent
				// position.
				if (history[i].Group == group && !peekList.Contains(history[i]))
				{
					peekList.Add(history[i]);
				}
			}
	
			return peekList;
		}

		public IList<Window> AsList()
		{
			// Returns the live list, so any change the caller makes alters the history.
			return history;
		}
	}
}
