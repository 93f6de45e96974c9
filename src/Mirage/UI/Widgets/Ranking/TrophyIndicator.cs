/*
 * Drives one trophy pip through an Animator whose trigger names are chosen in the inspector, and
 * tints every listed image with one colour.
 */
using Pelsara.Framework.Animations;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Widgets.Ranking
{
    // ======================================================================== //

    public class TrophyIndicator : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;

        [SerializeField]
        [AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string resetTrigger;

        [SerializeField]
        [AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string gainedTrigger;

        [SerializeField]
        [AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string gainTrigger;

        [SerializeField]
        [AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string gainBonusTrigger;

        [SerializeField]
        [AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string loseTrigger;

        [SerializeField]
        private Image[] images;


        // ----------------------------------------------------------------------------------- //


        public void SetColor(Color color)
        {
            // Every entry of images gets the same colour; TrophyBar calls this both on the
            // template and on each pip after resizing.
            for(int i = 0; i < images.Length; i++)
            {
                images[i].color = color;
            }
        }

        /// <summary>
        /// Used by TrophyBar.SetTrophies to set each pip's state directly: gained picks
        /// gainedTrigger, otherwise resetTrigger. The trigger is set inside the callback given to
        /// animator.OnInitialisation rather than immediately here.
        /// </summary>
        public void SetTrophy(bool gained)
        {
            animator.OnInitialisation(() =>
            {
                if(gained)
                {
                    animator.SetTrigger(gainedTrigger);
                }
                else
                {
                    animator.SetTrigger(resetTrigger);
                }
            });
        }

        /// <summary>
        /// GainTrophy, LoseTrophy and GainBonusTrophy set their triggers straight away and are
        /// driven by TrophyBar's cursor methods.
        /// </summary>
        public void GainTrophy()
        {
            animator.SetTrigger(gainTrigger);
        }

        public void LoseTrophy()
        {
            animator.SetTrigger(loseTrigger);
        }

        public void GainBonusTrophy()
        {
            animator.SetTrigger(gainBonusTrigger);
        }
    }


    // ======================================================================== //
}
