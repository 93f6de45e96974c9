using System;
using UnityEngine;
using UnityEngine.Scripting;

namespace Pelsara.Framework.TweakPanel
{
    /// <summary>
    /// Using this attribute makes the flagged variable appear on the tweak panel. The flagged type must be primitive or inherit from UnityEngine.Object.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class TweakableFieldAttribute : PreserveAttribute
    {
        /// <summary>
        /// Holds a single TweakFlag value, passed once through the constructor and never changed.
        /// </summary>
        private TweakFlag flags;

        /// <summary>
        /// Defines whether the input object's value can be changed while the game is running
        /// </summary>
        public bool IsReadOnly => flags == TweakFlag.ReadOnly;

        /// <summary>
        /// Makes the field appear on the tweak panel as editable
        /// </summary>
        /// <param name="flag">defines whether the object can be edited while the game is running</param>
        public TweakableFieldAttribute(TweakFlag flag = TweakFlag.Default)
        {
            // IsReadOnly compares with equality, so only a value exactly equal to ReadOnly makes
            // the field read-only; Default leaves it editable.
            this.flags = flag;
        }
    }
}
