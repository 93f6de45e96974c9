/*
 * Base for paged card collection views. Subclasses report the current page and the page count and
 * implement navigation. Listeners such as page buttons subscribe to OnPageChanged, which
 * subclasses raise through DispatchOnPageChanged.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.UI.Visualizers;
using Promises;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Collection
{
    public abstract class CardCollectionPanel : MonoBehaviour
    {
        public abstract int CurrentPage { get; }
        public abstract int PagesCount { get; }
        public event Action OnPageChanged;

        public abstract void GoToPage(int index, bool animated = true, bool emitEvent = false);

        public virtual void SoftDisplay() { }

        public virtual void Reset() { }

        protected void DispatchOnPageChanged()
        {
            OnPageChanged.Dispatch();
        }
    }
}
