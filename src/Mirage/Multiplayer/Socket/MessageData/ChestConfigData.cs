/*
 * Chest configuration: a total card count plus, for each of four rarities, a fixed amount and a
 * perceived-chance value.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
	public class ChestConfigData
	{
		public int cardsAmount;
		public int commonFixedAmount;
		public int commonPerceivedChance;
		public int rareFixedAmount;
		public int rarePerceivedChance;
		public int epicFixedAmount;
		public int epicPerceivedChance;
		public int legendaryFixedAmount;
		public int legendaryPerceivedChance;
	}
}
