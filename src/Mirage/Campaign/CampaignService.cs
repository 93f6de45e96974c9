/*
 * Builds the campaign's groups and stages from server startup data, tracks the selected group and
 * stage, and records progress when a campaign game is won. PlayStage saves the group and stage ids
 * in PlayerPrefs before starting a singleplayer game, and the win and lose transitions clear them.
 * Initialize can therefore reselect a stage that was started but never finished. Winning a
 * campaign game marks the selected stage completed and makes the next stage in its group
 * available. Stage progress lives on the CampaignStage objects shared by the group lists and the
 * id lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Data;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Analytics;
using UnityEngine;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.StateMachine.Game;
namespace Pelsara.Mirage.Campaign
{
    public class CampaignService : IOnRegister
    {
        /// <summary>
        /// Dispatched only when a stage goes from not completed to completed, not on repeat wins.
        /// </summary>
        public Action OnStageCompletedEvent;

        private const string STAGE_PREFSKEY = "MIRAGE_LASTPLAYED_STAGE";
        private const string GROUP_PREFSKEY = "MIRAGE_LASTPLAYED_GROUP";

        private ServiceReference<MultiplayerService> multiplayerService;
        private ServiceReference<GameStateMachine> gameStateMachine;
        private ServiceReference<GameDataService> gameDataService;
        private ServiceReference<IGameService> gameService;

        private List<CampaignGroup> groups = new List<CampaignGroup>();
        private Dictionary<string, CampaignGroup> groupsById = new Dictionary<string, CampaignGroup>();
        private Dictionary<string, CampaignStage> stagesById = new Dictionary<string, CampaignStage>();

        private CampaignGroup selectedGroup;
        private CampaignStage selectedStage;

        public List<CampaignGroup> Groups { get { return groups; } }
        public CampaignGroup SelectedGroup { get { return selectedGroup; } }
        public CampaignStage SelectedStage {
            get {
                return selectedStage;
            }
        }

        void IOnRegister.OnRegister()
        {
            gameStateMachine.Reference.GetTransition<WinGameTransition>().OnStartTransitionEvent += OnWinGameTransition;
            gameStateMachine.Reference.GetTransition<LoseGameTransition>().OnStartTransitionEvent += OnLoseGameTransition;
        }

        private void OnWinGameTransition()
        {
            // Clearing runs for any won game, not only campaign games, so the saved ids survive
            // only a game that ended without either transition.
            PlayerPrefs.SetString(GROUP_PREFSKEY, "");
            PlayerPrefs.SetString(STAGE_PREFSKEY, "");

            if (gameDataService.Reference.GameType == GameType.Campaign)
            {
                CompleteSelectedStage();
                SubmitCompletedCampaignsStats();
            }
        }

        private void OnLoseGameTransition()
        {
            PlayerPrefs.SetString(GROUP_PREFSKEY, "");
            PlayerPrefs.SetString(STAGE_PREFSKEY, "");
        }

        public void Initialize(ServerStartupData serverData)
        {
            // A duplicate group or stage id makes Dictionary.Add throw partway through the
            // rebuild.
            groups.Clear();
            groupsById.Clear();

            for(int i = 0; i < serverData.CampaignConfig.groups.Length; i++)
            {
                CampaignGroup group = new CampaignGroup(serverData.CampaignConfig.groups[i]);

                groups.Add(group);
                groupsById.Add(group.Id, group);
            }

            stagesById.Clear();

            for (int i = 0; i < serverData.CampaignConfig.stages.Length; i++)
            {
                var stageData = serverData.CampaignConfig.stages[i];
                var group = groups.Find(c => c.Id == stageData.group);
                // Each stage joins the group whose id matches its group field, in the order the
                // server lists the stages, which is the unlock order used by
                // CompleteSelectedStage.
                Progress progress = (Progress)serverData.UserCampaign[stageData.id];

                CampaignStage stage = new CampaignStage(stageData, progress);

                group.AddStage(stage);
                stagesById.Add(stageData.id, stage);
            }

            // Defaults to the first group and no stage, then the saved ids override them; the
            // string overloads ignore unknown or empty ids.
            selectedGroup = groups.FirstOrDefault();
            selectedStage = null;

            SelectStage( PlayerPrefs.GetString(STAGE_PREFSKEY, ""));
            SelectGroup( PlayerPrefs.GetString(GROUP_PREFSKEY, ""));
            SubmitCompletedCampaignsStats();
        }

        private void SubmitCompletedCampaignsStats()
        {
        }

        public void SelectGroup(CampaignGroup group)
        {
            this.selectedGroup = group;
        }

        public void SelectGroup(string id)
        {
            if(!groupsById.ContainsKey(id))
                return;

            this.selectedGroup = groupsById[id];
        }

        public void SelectStage(CampaignStage stage)
        {
            this.selectedStage = stage;
        }

        public void SelectStage(string id)
        {
            if(!stagesById.ContainsKey(id))
                return;

            SelectStage(stagesById[id]);
        }

        public void CompleteSelectedStage()
        {
            if(selectedStage == null)
                return;

            CampaignGroup group = null;

            for (int i = 0; i < groups.Count; i++)
            {
                if(groups[i].Stages.Contains(selectedStage))
                {
                    group = groups[i];
                }
            }

            // Unlocks the stage after the selected one: completing index 2 of 5 makes index 3
            // available, while completing index 4 unlocks nothing.
            int index = group.Stages.IndexOf(selectedStage) + 1;

            if(index < group.Stages.Count)
                group.Stages[index].Progress = Progress.Available;

            // Progress is set before dispatching, so listeners see the stage as completed.
            if(selectedStage.Progress != Progress.Completed)
            {
                selectedStage.Progress = Progress.Completed;
                OnStageCompletedEvent.Dispatch();
            }
        }

        /// <summary>
        /// Counts groups whose last stage is completed and marks those groups completed as a side
        /// effect. Only the final index is checked, so stages [Completed, Available, Completed]
        /// count as a completed group.
        /// </summary>
        private int GetCompletedCampaignGroupsCount()
        {
            int completedGroups = 0;
            for (int i = 0; i < groups.Count; i++)
            {
                CampaignGroup group = groups[i];
                for (int j = 0; j < group.Stages.Count; j++)
                {
                    if (group.Stages[j].Progress == Progress.Completed)
                    {
                        if(j >= group.Stages.Count - 1)
                        {
                            group.Progress = Progress.Completed;
                            completedGroups++;
                        }
                    }
                }
            }

            Debug.Log("completed campaign count: " + completedGroups);
            return completedGroups;
        }

        public CampaignGroup GetGroupByID(string targetID)
        {
            CampaignGroup result;
            groupsById.TryGetValue(targetID, out result);
            return result;
        }

        public CampaignStage GetStageByID(string targetID)
        {
            CampaignStage result;
            stagesById.TryGetValue(targetID, out result);
            return result;
        }

        /// <summary>
        /// Stores groups[0].Progress into analytics data before checking stages, then returns true
        /// only when every stage of the first group is completed. A first group with no stages
        /// returns true, and no groups returns false without storing anything.
        /// </summary>
        public bool TutorialCampaignFinished()
        {
            if (!groups.IsEmpty())
            {
                DataStorage<AnalyticsDataKey>.SetData(AnalyticsDataKey.TutorialCompleted, groups[0].Progress == Progress.Completed);
            }
            else
            {
                return false;
            }

            for(int i = 0; i < groups[0].Stages.Count; i++)
            {
                if (groups[0].Stages[i].Progress != Progress.Completed)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Sets the game type to Campaign first so the win handler knows to complete the selected
        /// stage.
        /// </summary>
        public void PlayStage(CampaignGroup campaignGroup, CampaignStage campaignStage)
        {
            gameDataService.Reference.GameType = GameType.Campaign;
            SelectStage(campaignStage);

            PlayerPrefs.SetString(GROUP_PREFSKEY, campaignGroup.Id);
            PlayerPrefs.SetString(STAGE_PREFSKEY, campaignStage.Id);

            gameService.Reference.StartSingleplayer();
        }
    }
}
