using System.Collections.Generic;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Campaign;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows
{
    /// <summary>
    /// The stages of the selected campaign group, one button each, opened above the group window;
    /// a click on an unlocked stage closes the list and plays that stage.
    /// </summary>
    public class CampaignStageWindow : Window, IOnWindowShow, IOnWindowHide
    {
        [SerializeField]
        private CampaignButtonVisualizer stageButtonPrefab;

        [SerializeField]
        private RectTransform stageParent;

        [SerializeField]
        private float staggerAnimation = 0.05f;

        private ServiceReference<CampaignService> campaignService = new ServiceReference<CampaignService>();

        private List<CampaignButtonVisualizer> stageButtons = new List<CampaignButtonVisualizer>();

        public void OnWindowShow()
        {
            CampaignGroup group = campaignService.Reference.SelectedGroup;

            for (int i = 0; i < group.Stages.Count; i++)
            {
                CampaignButtonVisualizer stageButton = Instantiate(stageButtonPrefab, stageParent, false);
                stageButton.name = group.Stages[i].Id;
                stageButton.Create();
                stageButton.Initialize(group.Stages[i]);
                stageButton.Display();
                stageButton.TransitionIn(staggerAnimation * i);
                stageButton.OnCampaignButtonClickEvent += stage => OnStageClicked(group, stage);
                stageButtons.Add(stageButton);
            }
        }

        private void OnStageClicked(CampaignGroup group, CampaignStage stage)
        {
            // Closed first, so the list does not stay above the match it starts.
            Close();
            campaignService.Reference.PlayStage(group, stage);
        }

        public void OnWindowHide()
        {
            // Reset destroys each button, so the next show builds the list from the current
            // progress.
            for (int i = 0; i < stageButtons.Count; i++)
            {
                stageButtons[i].Reset();
            }

            stageButtons.Clear();
        }
    }
}
