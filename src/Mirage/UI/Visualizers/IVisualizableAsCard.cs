/*
 * Card display data layered as interfaces: every card has ids, level, cost, rarity, ability,
 * visuals and type, and unit cards add movement and unit types on top of the building contract.
 */
using System.Collections.Generic;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Units;
using Pelsara.Mirage.UI.CardVisualization;

namespace Pelsara.Mirage.UI.Visualizers
{
    public interface IVisualizableAsCard : ICardName, ILocalizationKey, ICardKingdom
    {
        string Id { get; }
        string CardId { get; }
        bool IsGenerated { get; }
        int Level { get; }
        int ManaCost { get; }
        Rarity Rarity { get; }
        Ability Ability { get; }
        CardVisualsDataItem Visuals { get; }
        CardType CardType { get; }
    }

    /// <summary>
    /// So a unit card also exposes Strength from the building contract.
    /// </summary>
    public interface IVisualizableAsUnitCard : IVisualizableAsBuildingCard, IVisualizableAsCard, ICardName, ILocalizationKey, ICardKingdom
    {
        int Movement { get; }
        List<UnitType> UnitTypes { get; }
    }
}
