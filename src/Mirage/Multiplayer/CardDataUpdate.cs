/*
 * Immutable carrier for one card's new experience and level. The constructor sets the values once,
 * and they are exposed only through read-only properties.
 */
namespace Pelsara.Mirage.Multiplayer
{
	public class CardDataUpdate
	{
		private string cardId;

		private int newCurrentExperience;

		private int newLevel;

		public string CardId => cardId;

		public int NewCurrentExperience => newCurrentExperience;

		public int NewLevel => newLevel;

		public CardDataUpdate(string cardId, int newCurrentExperience, int newLevel)
		{
			this.cardId = cardId;
			this.newCurrentExperience = newCurrentExperience;
			this.newLevel = newLevel;
		}
	}
}
