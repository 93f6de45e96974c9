using UnityEngine;

namespace Pelsara.Framework.Attributes
{
    /// <summary>
    /// Hides a field in the inspector while another field has the given value.
    /// </summary>
    public class HideIfAttribute : PropertyAttribute
    {
        private string field;
        private bool value;

        public HideIfAttribute(string field, bool value)
        {
            this.field = field;
            this.value = value;
        }
    }
}
