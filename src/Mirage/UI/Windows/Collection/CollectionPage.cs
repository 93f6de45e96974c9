/*
 * A Page component that exposes its serialized GridLayoutGroup so callers can read or adjust the
 * grid layout.
 */
using Pelsara.Mirage.UI.Widgets.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Collection
{
    public class CollectionPage : Page
    {
        [SerializeField] private GridLayoutGroup gridLayout;

        public GridLayoutGroup GridLayout { get { return gridLayout; } }
    }
}
