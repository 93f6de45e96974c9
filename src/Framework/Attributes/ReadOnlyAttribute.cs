using UnityEngine;

namespace Pelsara.Framework.Attributes
{
    /// <summary>
    /// Shows a field read-only in the inspector while another field is true (or false, when
    /// whenTrue is false).
    /// </summary>
    public class ReadOnlyAttribute : PropertyAttribute
    {
        private string dependingOnField;
        private bool whenTrue;

        public ReadOnlyAttribute(string dependingOnField, bool whenTrue)
        {
            this.dependingOnField = dependingOnField;
            this.whenTrue = whenTrue;
        }
    }
}
