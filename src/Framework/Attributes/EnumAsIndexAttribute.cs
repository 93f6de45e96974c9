using System;
using UnityEngine;

namespace Pelsara.Framework.Attributes
{
    /// <summary>
    /// Marks an array whose elements belong one to each value of an enum, in the enum's order.
    /// </summary>
    public class EnumAsIndexAttribute : PropertyAttribute
    {
        private Type enumType;

        public EnumAsIndexAttribute(Type enumType)
        {
            this.enumType = enumType;
        }
    }
}
