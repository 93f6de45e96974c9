/*
 * An asset that can be created from the Unity asset menu; all its behaviour comes from
 * Enum<CardVisualsDataItem>.
 */
namespace Pelsara.Mirage.UI.CardVisualization
{
    using System;
    using Framework.Attributes;
    using Framework.Enums;
    using UnityEngine;

    [CreateAssetMenu(menuName = "ScriptableObject/Card Visuals Data", fileName = "CardVisualsData")]
    public class CardVisualsData : Enum<CardVisualsDataItem>
    {
    }
}
