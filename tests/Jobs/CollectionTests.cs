/*
 * Drives the collection and the deck editor through UI paths. It pages, sorts and filters the
 * collection, fuses a card until its copies run out, and converts spare copies to stones. It also
 * edits, saves, creates and removes decks. The server's single account is read to check what each
 * action stored, and it is edited directly before a restart to set up the conversion.
 */
using System.Linq;
using Player;
using Xunit;

/// <summary>
/// J13 (collection pages, filters and sorts, card info, fuse, convert) and J14 (deck editor:
/// drag in and out, rename, save, create for a kingdom, delete) from the start.
/// </summary>
public class CollectionTests : JobTestBase
{
    /// <summary>
    /// Card paths take an index such as "[0]" after the clone name, then the visuals suffix to
    /// reach the card's own object.
    /// </summary>
    private const string Cards = "CollectionWindow/CollectionPanel/cardsRoot/prefabObject(Clone)";
    private const string EditCards = "DeckEditWindow/cardsPanel/cardsRoot/prefabObject(Clone)";
    private const string CardVisuals = "/cardVisualsSubPrefab/CardVisuals(Clone)";
    private const string Upgrade = "CardInfoWindow/upgradeCardAction/";
    private const string Deck = "DeckEditWindow/constructDeckPanel";

    private void OpenDeckEditor()
    {
        host.Execute("click MainMenuWindow/deckButton");
        Assert.True(Shows(Deck + "/cardAmountText"));
        // Waits a second after the editor shows, before the test drags or clicks in it.
        host.Execute("wait 1");
    }

    /// <summary>
    /// The player started again: a returning user first sees the startup messages.
    /// </summary>
    private void Restart()
    {
        Boot("alice");
        Assert.True(Shows("UpdateMessageWindow/continueButton"));
        host.Execute("click UpdateMessageWindow/continueButton");
        Assert.True(Shows("MainMenuWindow"));
    }

    private static string Amount()
    {
        // Reads the deck counter as cards over the limit, for example "11 / 12".
        return Host.Find(Deck + "/cardAmountText").GetComponent<UnityEngine.UI.Text>().text;
    }

    private static string Shown(string path)
    {
        // Returns null when the object is missing, so a poll can compare before the object exists
        // instead of reading a missing one.
        return Host.Find(path) != null ? Text(path) : null;
    }

    private static string CardName(string card)
    {
        return Shown(card + CardVisuals + "/Name/cardName");
    }

    /// <summary>
    /// Asks to fuse the card and confirms the price: the missing copies in fusion stones (the
    /// rarity's ratio each) and the coins of the card's level.
    /// </summary>
    private void Fuse(string stones, string coins)
    {
        host.Execute("wait 1");
        host.Execute("click " + Upgrade + "actionButton");
        // Compares stones and coins as one pair, so a mismatch shows both values.
        Assert.Equal((stones, coins), (Text(Upgrade + "popupCardActionCostGUI/wildcardCostDisplayGUI/amountText"), Text(Upgrade + "popupCardActionCostGUI/goldCostDisplayGUI/amountText")));
        host.Execute("click " + Upgrade + "popupCardActionCostGUI/actionButton");
    }

    [Fact]
    public void J13CollectionPagesFiltersSortsFusesAndConverts()
    {
        SignInPastGift();
        OpenDeckEditor();
        host.Execute("click DeckEditWindow/collectionButton/TextButton(Clone)/button");
        Assert.True(Shows(Cards + CardVisuals));
        Assert.True(host.RunUntil(() => CardName(Cards + "[0]") == "MILITIA", 5));
        host.Execute("click CollectionWindow/NextPage");
        Assert.True(host.RunUntil(() => CardName(Cards + "[0]") == "CAPTAIN", 5));
        host.Execute("select CollectionWindow/CollectionPanel/sortDropdown 1");
        Assert.True(host.RunUntil(() => CardName(Cards + "[0]") == "CAPTAIN" && CardName(Cards + "[5]") == "RALLY", 5));
        host.Execute("select CollectionWindow/CollectionPanel/filterDropdown 1");
        Assert.True(host.RunUntil(() => CardName(Cards + "[0]") == "CARRION BEETLE", 5));
        host.Execute("wait 1");

        host.Execute("click " + Cards + "[2]" + CardVisuals);
        Assert.True(Shows(Upgrade + "fuseBarText"));
        // The bar reads copies held over copies needed, 0 of 2, so the fuse costs the 2 missing
        // copies at 2 stones each (4 stones) plus 10 coins.
        Assert.Equal("0/2", Text(Upgrade + "fuseBarText"));
        Fuse("4", "10");
        Assert.True(host.RunUntil(() => Shown(Upgrade + "fuseBarText") == "0/4", 10));
        host.Execute("wait 1");
        // Now 4 copies are missing, which costs 8 stones and 50 coins, and the fuse is refused for
        // lack of copies.
        Fuse("8", "50");
        Assert.True(Shows(Popup + "messageText"));
        Assert.Equal("You need more copies of this card to upgrade it.", Text(Popup + "messageText"));
        var account = server.Accounts.Single();
        Assert.Equal(new[] { 2, 0 }, account.Collection["u009"]);
        Assert.Equal(6, account.Resources["wildcard"]);

        // Three spare copies are set on the server, and the restart loads them into the
        // collection.
        account.Collection["u001"] = new[] { 5, 3 };
        Restart();
        OpenDeckEditor();
        host.Execute("click DeckEditWindow/collectionButton/TextButton(Clone)/button");
        host.Execute("click CollectionWindow/ConvertCardsButton/button");
        Assert.True(Shows("ConvertCardsPopup/Common/stoneAmountLabel"));
        Assert.Equal("3", Text("ConvertCardsPopup/Common/stoneAmountLabel"));
        host.Execute("click ConvertCardsPopup/exchangeButton/TextButton(Clone)/button");
        // Converting 3 copies at 1 stone each raises the stones from 6 to 9 and empties the second
        // slot.
        Assert.True(host.RunUntil(() => account.Resources["wildcard"] == 9, 10));
        Assert.Equal(new[] { 5, 0 }, account.Collection["u001"]);
    }

    [Fact]
    public void J14DeckEditorDragsRenamesSavesCreatesAndDeletes()
    {
        SignInPastGift();
        OpenDeckEditor();
        // Dragging the deck's selector onto the card panel takes one card out, from 12 to 11.
        host.Execute("drag " + Deck + "/dragSelector DeckEditWindow/cardsPanel");
        Assert.Equal("11 / 12", Amount());
        // an incomplete deck is not saved: leaving asks to discard it, closing the question keeps it
        host.Execute("click DeckEditWindow/cancelButton/TextButton(Clone)/button");
        Assert.Contains("discard", Text(Popup + "messageText"));
        host.Execute("click " + Popup + "popupWindow/PopupWindow(Clone)/closeButton");
        Assert.True(Shows(Deck + "/cardAmountText"));
        Assert.Equal("11 / 12", Amount());
        host.Execute("wait 1");
        // Card 7 of the panel is dragged back in to complete the deck.
        host.Execute("drag " + EditCards + "[7]" + CardVisuals + " " + Deck);
        Assert.Equal("12 / 12", Amount());
        host.Execute("type DeckEditWindow/nameField Red deck");
        // With a complete deck, leaving saves it and the menu shows the new name.
        host.Execute("click DeckEditWindow/cancelButton/TextButton(Clone)/button");
        Assert.True(host.RunUntil(() => Shown("MainMenuWindow/deckName") == "Red deck", 5));
        // a discard after the saved rename keeps the new name
        OpenDeckEditor();
        host.Execute("drag " + Deck + "/dragSelector DeckEditWindow/cardsPanel");
        host.Execute("click DeckEditWindow/cancelButton/TextButton(Clone)/button");
        host.Execute("click " + PopupButton);
        Assert.True(Shows("MainMenuWindow/deckName"));
        Assert.Equal("Red deck", Text("MainMenuWindow/deckName"));

        Restart();
        Assert.Equal("Red deck", Text("MainMenuWindow/deckName"));
        OpenDeckEditor();
        host.Execute("click DeckEditWindow/createDeckButton");
        host.Execute("click DeckCreationWindow/Swarm");
        Assert.True(Shows(Deck + "/cardAmountText"));
        Assert.Equal("0 / 12", Amount());
        // Four cards are taken under filter option 1 and eight under option 0, 12 in all, which is
        // the deck's limit.
        host.Execute("select DeckEditWindow/cardsPanel/filterDropdown 1");
        host.Execute("wait 1");
        for (int i = 0; i < 4; i++)
            host.Execute("drag " + EditCards + "[" + i + "]" + CardVisuals + " " + Deck);
        host.Execute("select DeckEditWindow/cardsPanel/filterDropdown 0");
        host.Execute("wait 1");
        for (int i = 0; i < 8; i++)
            host.Execute("drag " + EditCards + "[" + i + "]" + CardVisuals + " " + Deck);
        Assert.Equal("12 / 12", Amount());
        host.Execute("type DeckEditWindow/nameField Swarm deck");
        host.Execute("click DeckEditWindow/cancelButton/TextButton(Clone)/button");
        Assert.True(host.RunUntil(() => Shown("MainMenuWindow/deckName") == "Swarm deck", 5));
        // The new deck is stored next to the first one, so the account holds two.
        Assert.Equal(2, server.Accounts.Single().Decks.Count);

        host.Execute("click MainMenuWindow/deckButton");
        host.Execute("click DeckEditWindow/selectDeckButton");
        Assert.True(Shows("DeckManagementWindow/deckLayoutGroup/deckDisplayController(Clone)[1]"));
        // Removes the first deck in the list and confirms the popup, which leaves only the Swarm
        // deck.
        host.Execute("click DeckManagementWindow/deckLayoutGroup/deckDisplayController(Clone)[0]/removeButton");
        Assert.Equal("Remove this deck?", Text(Popup + "messageText"));
        host.Execute("click " + PopupButton);
        Assert.True(host.RunUntil(() => server.Accounts.Single().Decks.Count == 1, 5));
        Assert.Equal("Swarm deck", (string)server.Accounts.Single().Decks[0]["name"]);
    }
}
