/*
 * Groups campaign stages under an id and keeps the group's progress at the smallest Progress value
 * among its added stages; it starts at Completed, so a group with no stages reads as completed.
 */
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using System.Collections.Generic;

namespace Pelsara.Mirage.Campaign
{
    public class CampaignGroup
    {
        private string id;
        public string Id { get { return id; } }

        private Progress progress = Progress.Completed;
        public Progress Progress { get { return progress; } set { progress = value; } }

        private List<CampaignStage> stages = new List<CampaignStage>();
        public List<CampaignStage> Stages { get { return stages; } }

        public CampaignGroup(CampaignGroupData data)
        {
            id = data.id;
        }

        public void AddStage(CampaignStage stage)
        {
            stages.Add(stage);

            // This only ever lowers progress; the public setter can still overwrite it.
            if (progress > stage.Progress)
            {
                progress = stage.Progress;
            }
        }
    }
}
