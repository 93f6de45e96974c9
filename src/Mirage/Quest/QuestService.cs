using System;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Timers;

namespace Pelsara.Mirage.Quest
{
    /// <summary>
    /// The player's quests in the server's order; a slot whose quest is not configured is null.
    /// A quest is claimed, cancelled or refreshed by its slot, and the server answers with the new
    /// list.
    /// </summary>
    public class QuestService : IOnRegister
    {
        public event Action OnQuestsUpdatedEvent;

        private ServiceReference<MultiplayerService> multiplayerService;
        private ServiceReference<TimerService> timerService;

        private Dictionary<string, QuestConfigData> questConfig = new Dictionary<string, QuestConfigData>();
        private List<QuestData> quests = new List<QuestData>();
        private DateTime? nextRefresh;

        public IEnumerable<QuestData> QuestData
        {
            get { return quests; }
        }

        /// <summary>
        /// A quest is done and waits to be claimed.
        /// </summary>
        public bool HasNotification
        {
            get { return GetQuests().Any(q => !q.Granted && q.Progress >= q.Target); }
        }

        void IOnRegister.OnRegister()
        {
            var multiplayer = multiplayerService.Reference;
            // The match reward is worked out from the progress before the match, so its listener
            // is made (and hears the match result) before the progression's.
            multiplayer.GetListener<MatchRewardListener>();
            multiplayer.GetListener<QuestProgressionListener>().AddCallback(OnQuestProgression);
            multiplayer.GetListener<QuestCompleteListener>().AddCallback(UpdateQuests);
            multiplayer.GetListener<QuestCancelListener>().AddCallback(UpdateQuests);
            multiplayer.GetListener<QuestRefreshListener>().AddCallback(UpdateQuests);
        }

        public void Initialize(ServerStartupData startupData)
        {
            questConfig = startupData.QuestConfig ?? new Dictionary<string, QuestConfigData>();
            UpdateQuests(startupData.UserQuestProgress);
        }

        public List<QuestData> GetQuests()
        {
            return quests.Where(q => q != null).ToList();
        }

        /// <summary>
        /// Time until the quests are renewed; negative once that time has passed.
        /// </summary>
        public TimeSpan GetResetTimespan()
        {
            return nextRefresh.HasValue ? nextRefresh.Value - timerService.Reference.CurrentServerTime : TimeSpan.Zero;
        }

        public void CompleteQuest(QuestData quest)
        {
            multiplayerService.Reference.SendQuestComplete(quests.IndexOf(quest));
        }

        public void CancelQuest(QuestData quest)
        {
            multiplayerService.Reference.SendQuestCancel(quests.IndexOf(quest));
        }

        public void RefreshQuests()
        {
            multiplayerService.Reference.SendQuestRefresh();
        }

        /// <summary>
        /// A list without a refresh time keeps the one known.
        /// </summary>
        private void UpdateQuests(UserQuestProgress progress)
        {
            if (progress.NextRefresh.HasValue)
            {
                nextRefresh = progress.NextRefresh;
            }

            quests = progress.QuestProgress.Select(q =>
            {
                QuestConfigData config;
                return q.QuestId != null && questConfig.TryGetValue(q.QuestId, out config) ? new QuestData(q, config) : null;
            }).ToList();
            OnQuestsUpdatedEvent.Dispatch();
        }

        private void OnQuestProgression(int[] progress)
        {
            for (int i = 0; i < quests.Count && i < progress.Length; i++)
            {
                if (quests[i] != null)
                {
                    quests[i].Progress = progress[i];
                }
            }
            OnQuestsUpdatedEvent.Dispatch();
        }
    }
}
