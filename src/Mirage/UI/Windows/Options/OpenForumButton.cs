/*
 * Opens the forums page inside the KongregateAPI mobile window when the component is clicked,
 * using the API instance fetched when the component is created.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.UI.Windows.Options
{
    public class OpenForumButton : MonoBehaviour , IPointerDownHandler, IPointerClickHandler
    {
        public const string FORUM_URL = "https://www.kongregate.com/forums/941638-stormbound-kingdom-wars";
        public const string FORUMS_KEY = "forums";

        /// <summary>
        /// Fetched in the field initializer, once per component instance.
        /// </summary>
        private KongregateAPI kongregate = KongregateAPI.GetAPI();

        public void OnPointerDown(PointerEventData eventData)
        {
            
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OpenForumLink();
        }

        private void OpenForumLink()
        {
            kongregate.Mobile.OpenKongregateWindow(FORUMS_KEY);
        }
    }
}
