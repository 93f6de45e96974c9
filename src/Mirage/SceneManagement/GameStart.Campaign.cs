using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Camera;
using Pelsara.Mirage.UI;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Utilities;
using Pelsara.Mirage.UI.Windows;
using Pelsara.Mirage.UI.Windows.Gameplay;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.SceneManagement
{
    public static partial class GameStart
    {
        /// <summary>
        /// The campaign groups of the scene, in the order of their buttons; the first is the
        /// tutorial campaign.
        /// </summary>
        private static readonly string[] CampaignGroups = { "tutorial", "swarm" };

        /// <summary>
        /// The campaign's part of the game scene: the background controller the menus set, the
        /// group window's buttons, the stage window above it with its stage button template, the
        /// campaign's name in a campaign match, and the tutorial overlay's tutorials (prefabs in
        /// Resources/Prefabs/Tutorials).
        /// </summary>
        static partial void BuildCampaign(GameObject windows)
        {
            if (Service<BackgroundController>.Instance == null)
            {
                BackgroundController background = new GameObject("BackgroundController").AddComponent<BackgroundController>();
                string textures = string.Join(", ", System.Enum.GetValues(typeof(Background)).Cast<Background>()
                    .Select(b => "{\"instanceID\": " + new Texture2D { name = b.ToString() }.GetInstanceID() + "}"));
                JsonUtility.FromJsonOverwrite("{\"backgrounds\": [" + textures + "]}", background);
                Service<BackgroundController>.Register(background, true);
            }

            CampaignGroupWindow groupWindow = windows.GetComponentInChildren<CampaignGroupWindow>(true);
            Transform layout = groupWindow.transform.Find("campaignGroup");
            string buttons = string.Join(", ", CampaignGroups.Select(id =>
            {
                GameObject button = new GameObject(id, typeof(RectTransform), typeof(Image), typeof(Button), typeof(CanvasGroup));
                button.transform.SetParent(layout, false);
                return "{\"instanceID\": " + button.GetComponent<Button>().GetInstanceID() + "}";
            }));
            JsonUtility.FromJsonOverwrite("{\"campaignReferences\": [\"" + string.Join("\", \"", CampaignGroups) + "\"], \"campaignButtons\": [" + buttons
                + "], \"background\": \"StageSelectNeutral\"}", groupWindow);

            CampaignStageWindow stageWindow = AddWindow<CampaignStageWindow>(windows, "CampaignStageWindow", "Popup", typeof(CloseWindowOnBack));
            CampaignButtonVisualizer stageButton = Prefab(new GameObject("CampaignButton", typeof(RectTransform)).AddComponent<CampaignButtonVisualizer>());
            JsonUtility.FromJsonOverwrite("{\"localizationPrefix\": \"campaign_stage_\"}", stageButton);
            JsonUtility.FromJsonOverwrite("{\"stageButtonPrefab\": {\"instanceID\": " + stageButton.GetInstanceID() + "}}", stageWindow);

            GameObject campaignName = Child(windows.GetComponentInChildren<GameplayWindow>(true), "CampaignName");
            campaignName.AddComponent<CampaignNameDisplayController>();
            JsonUtility.FromJsonOverwrite("{\"displayInMode\": \"Campaign\"}", campaignName.AddComponent<GameModeLimiter>());

            TutorialWindow tutorialWindow = windows.GetComponentInChildren<TutorialWindow>(true);
            // An overlay: the window under it keeps the focus (the stage tutorials check the
            // gameplay window has it).
            JsonUtility.FromJsonOverwrite("{\"canHaveFocus\": false, \"campaignStageTutorials\": {\"collection\": [{\"portraitVersion\": \"Prefabs/Tutorials/Stage1Tutorial\"}, "
                + "{\"portraitVersion\": \"Prefabs/Tutorials/Stage2Tutorial\"}]}, "
                + "\"windowTutorials\": {\"collection\": [{\"portraitVersion\": \"Prefabs/Tutorials/CampaignTutorial\"}]}, "
                + "\"specificTutorials\": {\"collection\": [{\"portraitVersion\": \"Prefabs/Tutorials/SeasonTutorial\"}]}}", tutorialWindow);
        }
    }
}
