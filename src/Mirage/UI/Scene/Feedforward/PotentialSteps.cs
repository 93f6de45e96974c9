using System.Collections.Generic;
using Pelsara.Mirage.Client.Cards;

namespace Pelsara.Mirage.UI.Scene.Feedforward
{
	/// <summary>
	/// The paths a card may take once played, each a sequence of steps from the drop tile on.
	/// </summary>
	public class PotentialSteps
	{
		/// <summary>
		/// One path, in the order its steps are taken.
		/// </summary>
		public class StepSequence : List<Step>
		{
			public bool ContainsPosition(IntVector2 position)
			{
				return Exists(step => step.Position == position);
			}
		}

		private Card card;
		private List<StepSequence> sequences = new List<StepSequence>();

		public Card Card {
			get{return card;}
		}

		public List<StepSequence> Sequences {
			get{return sequences;}
		}

		public PotentialSteps(Card card)
		{
			this.card = card;
		}

		public StepSequence AddSequence()
		{
			var sequence = new StepSequence();
			sequences.Add(sequence);
			return sequence;
		}
	}
}
