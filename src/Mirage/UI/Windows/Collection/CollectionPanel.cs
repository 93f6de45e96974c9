/*
 * Concrete collection panel component that closes the generic CardCollectionPanel over
 * CollectionCardVisualizer and adds no members of its own, so all its behaviour comes from that
 * base.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Gameplay;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.UI.Visualizers;
using Promises;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Collection
{
    public class CollectionPanel : CardCollectionPanel<CollectionCardVisualizer>
    {
    }
}
