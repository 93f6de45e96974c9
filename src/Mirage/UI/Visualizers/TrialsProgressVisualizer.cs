/*
 * Shows trial progress by pairing each trial state from the trials service with a result widget
 * found among this window's children. The widgets are gathered once at window initialization, so
 * OnWindowInitialized must run before OnWindowShow, whose Display walks that list.
 */
using JetBrains.Annotations;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Multiplayer.Trials;
using Pelsara.Mirage.UI.Widgets.Trials;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Visualizers {
	public class TrialsProgressVisualizer : MonoBehaviour, IOnWindowShow, IOnWindowInitialized {
		private ServiceReference<ITrialsService> trialsService;
		private List<TrialResult> trialStateVisualizers;


		public void OnStartSequence(System.Action sequenceFinished) {
			this.trialsService.Reference.CheckReset();
			Routine.WaitForSeconds(2f, sequenceFinished);
		}

		public void OnWindowInitialized(Window window) {
			// Passing true includes inactive children, so widgets hidden by an earlier Display are
			// still collected.
			this.trialStateVisualizers = this.GetComponentsInChildren<TrialResultSubPrefab>(true).ToList()
											.Select(subPrefab => subPrefab.Instance).ToList();
		}

		public void OnWindowShow() {
			this.Display();
		}

		private void Display() {
			List<TrialState> trialStates = this.trialsService.Reference.TrialProgress;

			for (int i = 0; i < this.trialStateVisualizers.Count; i++) {
				// Extra widgets are hidden: with five widgets and three states, indices 0 to 2
				// show and 3 to 4 hide.
				this.trialStateVisualizers[i].gameObject.SetActive((i < trialStates.Count));
				if (i >= trialStates.Count)
					continue;

				this.trialStateVisualizers[i].Initialize(trialStates[i]);
				this.trialStateVisualizers[i].Display();
			}
		}
	}
}
