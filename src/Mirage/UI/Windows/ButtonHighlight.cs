/*
 * Starts or stops a pulse animation by setting an inspector-chosen bool parameter on an Animator.
 */
using Pelsara.Framework.Animations;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows
{
    public class ButtonHighlight : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;

        [SerializeField]
        [AnimatorParameter(AnimatorControllerParameterType.Bool)]
        private string pulseBool;

        public void TogglePulse(bool isOn)
        {
            animator.SetBool(pulseBool, isOn);
        }
    }
}
