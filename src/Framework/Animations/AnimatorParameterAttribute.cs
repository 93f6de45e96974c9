/*
 * Unity PropertyAttribute that carries an optional list of Animator parameter types for whatever
 * drawer reads it.
 */
using UnityEngine;

namespace Pelsara.Framework.Animations
{
    public class AnimatorParameterAttribute : PropertyAttribute
    {
        private AnimatorControllerParameterType[] types;
        public AnimatorControllerParameterType[] Types => types;

        /// <summary>
        /// Leaves Types null rather than an empty array.
        /// </summary>
        public AnimatorParameterAttribute() { }

        public AnimatorParameterAttribute(params AnimatorControllerParameterType[] types)
        {
            this.types = types;
        }
    }
}
