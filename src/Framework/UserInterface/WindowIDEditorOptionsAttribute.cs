using System;

namespace Pelsara.Framework.UserInterface
{
    /// <summary>
    /// Class provides extended editor options for WindowIDs
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class WindowIDEditorOptionsAttribute : Attribute
    {
        /// <summary>
        /// Defaults to true, so a field without this attribute, or with it but no setting, may be
        /// shown as a reference.
        /// </summary>
        private bool canShowAsReference = true;
        public bool CanShowAsReference { get { return canShowAsReference; } set { canShowAsReference = value; } }
    }
}
