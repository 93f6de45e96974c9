/*
 * Drives card drag visuals through begin, drag, and field enter and exit, then either plays the
 * card, returning a promise, or cancels.
 */
using Pelsara.Mirage.UI.Visualizers;
using Promises;
using UnityEngine;
namespace Pelsara.Mirage.UI.Windows.Gameplay
{
    public interface ICardDragVisualization
    {
        void OnBeginDrag(Vector3 dragPosition, CardVisuals cardVisuals);
        void OnDrag(Vector3 dragPosition, CardVisuals cardVisuals);
        void OnFieldEnter(CardVisuals cardVisuals);
        void OnFieldExit(CardDragPointer pointer, CardVisuals cardVisuals);
        IPromise PlayCard(CardVisuals cardVisuals);
        void Cancel();
    }
}
