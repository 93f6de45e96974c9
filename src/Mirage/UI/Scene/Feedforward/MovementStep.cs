namespace Pelsara.Mirage.UI.Scene.Feedforward
{
	/// <summary>
	/// A step onto an empty tile.
	/// </summary>
	public class MovementStep : Step
	{
		public MovementStep(IntVector2 position) : base(position)
		{
		}
	}
}
