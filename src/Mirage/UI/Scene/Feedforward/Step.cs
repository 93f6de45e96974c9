namespace Pelsara.Mirage.UI.Scene.Feedforward
{
	/// <summary>
	/// One tile on the path a played unit may take.
	/// </summary>
	public abstract class Step
	{
		private IntVector2 position;

		public IntVector2 Position {
			get{return position;}
		}

		/// <summary>
		/// A plain step never ends the move early.
		/// </summary>
		public virtual bool IsPotentiallyFinalStep {
			get{return false;}
		}

		protected Step(IntVector2 position)
		{
			this.position = position;
		}
	}
}
