/*
 * Sets the cursor to the chosen pointer whenever the window holding this component reports,
 * through the IOnWindowShow callback, that it is shown.
 */
namespace Pelsara.Mirage.UI.Cursor
{
    using Mirage.Cursor;
    using Framework.Core.ServiceLocator;
    using Framework.UserInterface;
    using UnityEngine;


    public class ChangeCursorOnShow : MonoBehaviour, IOnWindowShow
    {
        [SerializeField]
        private CursorPointerID targetPointer;

        void IOnWindowShow.OnWindowShow()
        {
            Service<CursorService>.Instance.SetCursor(targetPointer);
        }
    }
}
