/*
 * Fills a dropdown with the screen resolutions that meet a minimum size, one entry per width and
 * height. It selects the entry that matches the current screen and mirrors the choice into a
 * separate label. Picking an entry asks ResolutionService to switch, keeping the current
 * fullscreen flag. The list and the options are rebuilt on every window show. The back button only
 * closes the open list.
 */
using System.Collections.Generic;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Multiplayer;
using UnityEngine;
using TMPro;
using Pelsara.Mirage.Graphics;
using UnityEngine.SceneManagement;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class ResolutionDropdown : MonoBehaviour, IOnWindowInitialized, IOnWindowShow, IOnBackButtonPressed
    {
        [SerializeField]
        private TMP_Dropdown dropdown;
        [SerializeField]
        private TextMeshProUGUI currentLabel;

        // The smallest resolution offered in the list
        [SerializeField]
        int minimumResolutionWidth = 800;
        [SerializeField]
        int minimumResolutionHeight = 600;

        /// <summary>
        /// Entry i here backs dropdown option i, and OnResolutionPicked relies on that match.
        /// </summary>
        private List<Resolution> filteredResolutions = new List<Resolution>();
        private ServiceReference<UserDataService> userDataService;
        private ServiceReference<ResolutionService> resolutionService;

        public void Start()
        {
	        dropdown.onValueChanged.AddListener(OnResolutionPicked);
        }

        void OnDestroy()
        {
            // Clears every listener on the dropdown, not only the one added in Start.
            dropdown.onValueChanged.RemoveAllListeners(); 
        }

        private string GetResolutionText(Resolution resolution)
        {
            return resolution.width + " x " +resolution.height;
        }

        public void OnWindowInitialized(Window window)
        {
        }

        public static bool IsCurrentResolution(Resolution resolution)
        {
            // Compares against Screen.width and Screen.height, the current screen size.
            return (resolution.width == Screen.width && resolution.height == Screen.height);
        }

        public void OnWindowShow()
        {
            dropdown.Hide();
            dropdown.ClearOptions();
            filteredResolutions.Clear();

            // Screen.resolutions can list one size several times at different refresh rates. For
            // example, 1920x1080 at 60 Hz and at 144 Hz share the key "1920:1080", and only the
            // first one is kept.
            HashSet<string> unique = new HashSet<string>();
            
            for (int i = 0; i < Screen.resolutions.Length; i++)
            {
                Resolution resolution = Screen.resolutions[i];

                // Both dimensions must pass. For example, with the defaults, 1024x576 is dropped
                // because 576 is below 600.
                if (resolution.width >= minimumResolutionWidth && resolution.height >= minimumResolutionHeight)
                {
                    string key = resolution.width + ":" + resolution.height;

					if (!unique.Contains(key))
					{
						unique.Add(key);

						filteredResolutions.Add(resolution);
					}
                        
                }
            }
            
            // Create options
            dropdown.options.Clear();

            for (int i = 0; i < filteredResolutions.Count; i++)
            {
                Resolution resolution = filteredResolutions[i];

                dropdown.options.Add(new TMP_Dropdown.OptionData(GetResolutionText(resolution)));

                // If no entry matches the screen, dropdown.value keeps what it held before.
                if(IsCurrentResolution(resolution))
                {
                    dropdown.value = i;
                }
            }
            
            UpdateDisplayedValue();
        }

        private void UpdateDisplayedValue()
        {
            currentLabel.text = dropdown.options[dropdown.value].text;
        }

        void OnResolutionPicked(int index)
        {
            Resolution resolution = filteredResolutions[index];
            // Passes the current Screen.fullScreen, so only the size changes.
            resolutionService.Reference.ChangeResolutionTo(resolution.width, resolution.height, Screen.fullScreen);

            UpdateDisplayedValue();
        }

        public void OnBackButtonPressed()
        {
            dropdown.Hide();
        }
    }
}
