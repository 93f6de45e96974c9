/*
 * Writes the rank stored in the user data into a legacy UI Text each time its window shows; it
 * subscribes to nothing, so the number stays as it was until the next show.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Multiplayer;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Widgets.Ranking
{
    // ======================================================================== //


    public class SimpleRankDisplay : MonoBehaviour, 
        IOnWindowShow
    {
        [SerializeField]
        private Text rankNumberText;

        private ServiceReference<UserDataService> userDataService;


        // ------------------------------------------------------------------------------------------- //


        public void OnWindowShow()
        {
            rankNumberText.text = userDataService.Reference.UserData.Rank.ToString();
        }
    }


    // ======================================================================== //
}
