/*
 * Shows or hides its GameObject depending on whether the running game is single-player. The window
 * system calls OnWindowInitialized, which subscribes to game start and end. Each game start
 * re-evaluates visibility and adds a language-change listener, which the terminate handler removes
 * again. Language changes therefore re-check visibility only while a game is running.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using Pelsara.Framework.Utilities;
using Pelsara.Mirage.Campaign;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.GameFlow;
using UnityEngine;

namespace Pelsara.Mirage.UI.Utilities
{
    public class GameModeLimiter : MonoBehaviour, IOnWindowInitialized
    {
        /// <summary>
        /// Campaign shows the object only in single-player and Battle only otherwise; any other
        /// value leaves its active state untouched.
        /// </summary>
        [SerializeField]
        GameMode displayInMode;
        
        private ServiceReference<IWindowService> windowsManagerService;

        private ServiceReference<CampaignService> campaignService;
        
        private ServiceReference<IGameService> gameService;


        /// <summary>
        /// These subscriptions must exist before the game initializes, or the first visibility
        /// update is missed.
        /// </summary>
        public void OnWindowInitialized(Window window)
        {
            gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
            gameService.Reference.OnGameTerminatedEvent += OnGameTerminated;
        }

        private void OnGameInitialized()
        {
            UpdateEnabled();
            Service<ILocalizationService>.Instance.OnLanguageChangeEvent += OnLocalizationChanged;
        }

        private void OnGameTerminated()
        {
            Service<ILocalizationService>.Instance.OnLanguageChangeEvent -= OnLocalizationChanged;
        }
        
        private void OnLocalizationChanged(ILocalizationService service)
        {
            UpdateEnabled();
        }

        private void UpdateEnabled()
        {
            var isSingleplayer = gameService.Reference.IsSinglePlayer;
            
            switch (displayInMode)
            {
                case GameMode.Campaign:
                    gameObject.SetActive(isSingleplayer);
                    break;
                case GameMode.Battle:
                    gameObject.SetActive(!isSingleplayer);
                    break;
            }
        }
    }
}
