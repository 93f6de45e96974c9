/*
 * 4x5 board layouts, and power-of-two tile object types that can combine into a mask.
 */
namespace Pelsara.Mirage.Client.Board
{
	public enum BoardLayout
	{
		Undefined,
		Preserve_4x5,
		Swarm_4x5,
		Besiege_4x5,
		Counter_4x5,
		Neutral_4x5,
		Dragon_4x5,
		Pirate_4x5
	}

	public enum TileObjectType
	{
		None = 0,
		Unit = 1,
		Hero = 2,
		Building = 4,
		Base = 8
	}
}
