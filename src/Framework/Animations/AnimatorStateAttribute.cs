/*
 * Empty Unity PropertyAttribute that only tags a field and carries no data.
 */
using UnityEngine;

namespace Pelsara.Framework.Animations
{
    public class AnimatorStateAttribute : PropertyAttribute { }
}
