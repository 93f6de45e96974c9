using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Audio;
using Pelsara.Mirage.Cheats;
using Pelsara.Mirage.GameActivities;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.UI.Widgets.Generic;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.UI.Windows.Feedback;
using Pelsara.Mirage.UI.Windows.Options;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.SceneManagement
{
    public static partial class GameStart
    {
        private const string ACHIEVEMENT_IDS = "{{\"SteamAchievementID\": \"{0}\", \"WebGlAchievementID\": \"{0}\", \"achievementIDReference\": [{{\"bundleIdentifier\": \"{1}\", \"iOSAchievementID\": \"{0}\", \"AndroidAchievementID\": \"{0}\"}}], \"targetValue\": {2}}}";

        /// <summary>
        /// The splash scene's analytics sink (the Kongregate SDK's on the app stores' platforms,
        /// Unity's elsewhere), music and resolution services.
        /// </summary>
        static partial void RegisterOptionsServices()
        {
            bool appStore = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
            Service<IAnalyticsService>.Register(appStore ? new KongAnalyticsService() : new UnityAnalyticService(), true);
            Service<IMusicService>.Register(Persistent(new GameObject("MusicManager")).AddComponent<MusicManager>(), true);
            Service<ResolutionService>.Register(Persistent(new GameObject("ResolutionService")).AddComponent<ResolutionService>(), true);
        }

        /// <summary>
        /// The game scene's options windows (each ID has the portrait OptionsWindow and the
        /// landscape OptionsAdvancedWindow; the window manager keeps the one of its orientation;
        /// the landscape menu options fill the screen and go back to the main menu),
        /// the feedback window, the cross promotion, the achievements and, in a debug build, the
        /// cheats of the tweak panel.
        /// </summary>
        static partial void AddOptionsWindows(GameObject windows)
        {
            foreach (string id in new[] { "OptionsWindow", "GameplayOptionsWindow" })
            {
                bool inMatch = id != "OptionsWindow";
                string data = "{\"isGameplayOptions\": " + (inMatch ? "true" : "false") + ", \"goToMainMenu\": " + (inMatch ? "false" : "true") + ", \"buildserverConfig\": \"BuildServerConfig\", \"orientationID\": \"Enums/OrientationIDs/";
                OptionsWindow portrait = AddWindow<OptionsWindow>(windows, id, "Popup");
                JsonUtility.FromJsonOverwrite(data + "Portrait\"}", portrait);
                OptionsAdvancedWindow landscape = AddWindow<OptionsAdvancedWindow>(windows, id, inMatch ? "Popup" : "Background");
                JsonUtility.FromJsonOverwrite(data + "Landscape\"}", landscape);
                AddOptionsWidgets(portrait, id, typeof(LocalizationDropdown), typeof(QualityDropdown));
                AddOptionsWidgets(landscape, id, typeof(LocalizationDropdown), typeof(QualityDropdown), typeof(ResolutionDropdown), typeof(FrameRateDropdown));
            }

            FeedbackWindow feedback = AddWindow<FeedbackWindow>(windows, "FeedbackWindow", "Popup");
            Prefab(feedback.transform.Find("buttonPrefab").GetComponent<TextButton>());
            new GameObject("CrossPromotionManager", typeof(CrossPromotionManager));

            GameObject achievements = new GameObject("Achievements");
            JsonUtility.FromJsonOverwrite(string.Format(ACHIEVEMENT_IDS, "win_ranked_games", Application.identifier, 10), Child(achievements, "WinRankedGames", typeof(WinXRankedGamesAchievement)));
            JsonUtility.FromJsonOverwrite(string.Format(ACHIEVEMENT_IDS, "reach_rank_1", Application.identifier, 1), Child(achievements, "ReachRank", typeof(ReachRankAchievement)));
            if (Debug.isDebugBuild)
            {
                new GameObject("Cheats", typeof(GameplayCheats), typeof(RankingCheats));
            }
        }

        /// <summary>
        /// An options window's dropdowns (a child each, named after its widget) and, outside a
        /// match, its leaderboard button.
        /// </summary>
        private static void AddOptionsWidgets(Window window, string id, params System.Type[] widgets)
        {
            foreach (System.Type widget in widgets)
            {
                Child(window.gameObject, widget.Name, widget);
            }

            if (id == "OptionsWindow")
            {
                Child(window.gameObject, "leaderboardButton", typeof(Button));
                Child(window.gameObject, "leaderboardButton", typeof(OpenLeaderboardButton));
            }
            else
            {
                foreach (string button in new[] { "supportButton", "eulaButton", "creditsButton", "achievementsButton" })
                {
                    window.transform.Find(button).gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// The component on the parent's child of that name (made when missing), added in place
        /// so that it wakes as the parent does.
        /// </summary>
        private static Component Child(GameObject parent, string name, System.Type component)
        {
            Transform child = parent.transform.Find(name);
            return (child != null ? child.gameObject : Child(parent.transform, name)).AddComponent(component);
        }
    }
}
