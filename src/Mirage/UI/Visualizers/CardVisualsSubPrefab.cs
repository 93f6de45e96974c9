/*
 * Binds CardVisuals to the generic SubPrefab type without adding members.
 */
using Pelsara.Framework.SubPrefab;
using UnityEngine;

namespace Pelsara.Mirage.UI.Visualizers
{
    public class CardVisualsSubPrefab : SubPrefab<CardVisuals>
    {

    }
}
