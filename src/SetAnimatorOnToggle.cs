/*
 * Keeps one bool parameter of an Animator in step with a Toggle's on state while this component is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using Pelsara.Framework.Animations;

public class SetAnimatorOnToggle : MonoBehaviour
{

    [SerializeField] private Animator animator;
    [SerializeField] private Toggle toggle;
    [SerializeField][AnimatorParameter(AnimatorControllerParameterType.Bool)] private string animatorBool;

    private void OnEnable() {
        toggle.onValueChanged.AddListener(OnToggled);
        // Syncs the current state immediately, so the animator matches even if the toggle never
        // changes.
        OnToggled(toggle.isOn);
    }

    private void OnDisable() {
        // The listener is removed here, so a disabled component no longer writes to the animator.
        toggle.onValueChanged.RemoveListener(OnToggled);
    }

    private void OnToggled(bool toggled) {
        animator.SetBool(animatorBool, toggled);        
    }

}
