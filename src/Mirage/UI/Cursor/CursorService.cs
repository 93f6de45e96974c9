/*
 * The service the cursor components call with a CursorPointerID; it keeps fields for the current
 * pointer and CursorMode.
 */
namespace Pelsara.Mirage.UI.Cursor
{
    using Mirage.Cursor;
    using UnityEngine;

    public class CursorService
    {
        private CursorPointerID currentPointer;
        private CursorMode cursorMode;

        public void SetCursor(CursorPointerID targetPointer)
        {
        }
    }
}
