/*
 * When the instance is created, this pushes the inspector-set height, header color, graphic, title
 * key, title color and close-button state into the PopupWindow; the title key is always passed for
 * localization.
 */
using UnityEngine;
using Pelsara.Framework.SubPrefab;

namespace Pelsara.Mirage.UI.Widgets.Windows
{
    public class PopupWindowSubPrefab : SubPrefab<PopupWindow>
    {
        [SerializeField] float height = 1000.0f;
        [SerializeField] Color headerColor = Color.white;
        [SerializeField] GameObject popupGraphic = null;
        [SerializeField] string titleKey = "";
        [SerializeField] Color titleColor = Color.white;
        [SerializeField] bool closeButtonActive = true;
        
        public override void OnInstantiate()
        {
            Instance.SetHeight(height);
            Instance.SetHeaderColor(headerColor);
            Instance.ShowPopupGraphic(popupGraphic);
            Instance.SetTitle(titleKey, true);
            Instance.SetTitleColor(titleColor);
            Instance.SetCloseButtonActive(closeButtonActive);
        }
    }
}
