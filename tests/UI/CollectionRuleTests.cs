/*
 * Checks the collection screen's ordering and filtering of cards on four hand-built templates.
 * Sort orders by one chosen element and falls back to the name on ties, and Filter removes cards
 * that a given filter rejects, while a null filter keeps every card.
 */
using System.Collections.Generic;
using System.Linq;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Configs.Units;
using Pelsara.Mirage.Gameplay;
using Pelsara.Mirage.UI.Windows.Collection;
using Xunit;

[Collection("PlayerLoop")]
public class CollectionRuleTests
{
    /// <summary>
    /// Builds a common unit with the id in both string slots, one level, and the given mana and
    /// movement.
    /// </summary>
    private static CardTemplate Unit(string id, Kingdom kingdom, int mana, int movement)
    {
        return new UnitCardTemplate(id, true, id, Rarity.Common, kingdom, new List<UnitType>(), mana, movement, new List<CardLevel> { new UnitLevel(null, 1) }, null);
    }

    private static CardTemplate Building(string id, Kingdom kingdom, int mana, int strength)
    {
        return new BuildingCardTemplate(id, true, id, Rarity.Common, kingdom, mana, new List<CardLevel> { new BuildingLevel(null, strength) }, null);
    }

    /// <summary>
    /// Mana from 1 to 3, movement from 0 to 2 and a single building with strength 6 give each sort
    /// a distinct order.
    /// </summary>
    private static readonly CardTemplate Drone = Unit("Drone", Kingdom.Swarm, 2, 1);
    private static readonly CardTemplate Archer = Unit("Archer", Kingdom.None, 3, 2);
    private static readonly CardTemplate Wall = Building("Wall", Kingdom.None, 2, 6);
    private static readonly CardTemplate Golem = Unit("Golem", Kingdom.Besiege, 1, 0);

    private static List<string> Ids(List<CardTemplate> cards)
    {
        return cards.Select(c => c.Id).ToList();
    }

    [Fact]
    public void CardsSortOnTheChosenElementThenOnTheirName()
    {
        var cards = new List<CardTemplate> { Drone, Archer, Wall, Golem };
        // By cost Golem comes first at 1, Drone and Wall tie at 2 and fall back to name order, and
        // Archer comes last at 3.
        Assert.Equal(new[] { "Golem", "Drone", "Wall", "Archer" }, Ids(cards.Sort(CardElement.Cost)));
        // speed and power run high to low; cards without one come last
        Assert.Equal(new[] { "Archer", "Drone", "Golem", "Wall" }, Ids(cards.Sort(CardElement.Speed)));
        // Only Wall has a strength, so it leads and the three units follow by name.
        Assert.Equal(new[] { "Wall", "Archer", "Drone", "Golem" }, Ids(cards.Sort(CardElement.Power)));
        // For these four cards level leaves plain name order.
        Assert.Equal(new[] { "Archer", "Drone", "Golem", "Wall" }, Ids(cards.Sort(CardElement.Level)));
    }

    [Fact]
    public void FiltersRemoveTheCardsTheyReject()
    {
        var all = new List<CardTemplate> { Drone, Archer, Wall, Golem };
        // Each call works on its own copy of all four cards.
        Assert.Equal(4, all.ToList().Filter(null).Count);
        Assert.Equal(new[] { "Archer", "Wall" }, Ids(all.ToList().Filter(new OnlyShowKingdomFilter(Kingdom.None))));
        // Swarm plus neutral keeps Drone with the two Kingdom.None cards and drops the Besiege
        // Golem.
        Assert.Equal(new[] { "Drone", "Archer", "Wall" }, Ids(all.ToList().Filter(new OnlyShowSelectedAndNeutralKingdomFilter(Kingdom.Swarm))));
        var deck = new DeckTemplate();
        deck.AddCard("Wall");
        deck.AddCard("Drone");
        // Wall is in the deck, Drone is in the deck and not neutral, and Golem is not neutral,
        // which leaves only Archer.
        Assert.Equal(new[] { "Archer" }, Ids(all.ToList().Filter(new ExcludeDeckFilter(deck), new OnlyShowKingdomFilter(Kingdom.None))));
    }
}

