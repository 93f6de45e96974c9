/*
 * Attribute placed on an enum or an enum field that carries editor drawing options: a draw type
 * and three button toggles. One may be applied per target, and derived targets inherit it.
 */
using System;

namespace Pelsara.Framework.Enums
{
    /// <summary>
    /// Specifies different editor options for a specific enum.
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class EnumEditorOptionsAttribute : Attribute
    {
        public EnumEditorOptionsAttribute(EnumDrawType drawType)
        {
            this.drawType = drawType;
        }

        /// <summary>
        /// Leaves DrawType at its default value; named arguments can still set each property.
        /// </summary>
        public EnumEditorOptionsAttribute()
        {
        }

        private EnumDrawType drawType;
        /// <summary>
        /// All three button flags start as true, so an attribute that sets none of them shows every
        /// button.
        /// </summary>
        private bool showAddButton = true;
        private bool showGotoButton = true;
        private bool showFindReferencesButton = true;

        public EnumDrawType DrawType
        {
            get { return drawType; }
            set { drawType = value; }
        }

        public bool ShowAddButton
        {
            get { return showAddButton; }
            set { showAddButton = value; }
        }

        public bool ShowGotoButton
        {
            get { return showGotoButton; }
            set { showGotoButton = value; }
        }

        public bool ShowFindReferencesButton
        {
            get { return showFindReferencesButton; }
            set { showFindReferencesButton = value; }
        }
    }
}
