using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Configs.Decks;

namespace Pelsara.Mirage.UI.Windows
{
    /// <summary>
    /// Offers the kingdoms a new deck can take; choosing one opens the deck editor on a new,
    /// empty deck of that kingdom.
    /// </summary>
    public class DeckCreationWindow : Window
    {
        public void SetSelectedKingdom(Kingdom kingdom)
        {
            DeckTemplate deck = new DeckTemplate();
            deck.Kingdom = kingdom;
            DeckEditWindow.Show(deck);
        }
    }
}
