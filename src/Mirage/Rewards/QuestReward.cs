/*
 * Reward reporting progress on one quest, passing through the quest data and progress values of a
 * QuestUpdate; its amount is the progress gained, with no ad upgrade and null visuals.
 */
using UnityEngine;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.UI.Windows.RewardDisplay;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Quest;

namespace Pelsara.Mirage.Rewards
{
    public class QuestReward : Reward
    {
        private QuestUpdate questUpdate;

        public override RewardType RewardType { get { return RewardType.Quest; } }

        public QuestData QuestData { get { return questUpdate.QuestData; } }
        public int CurrentProgress { get { return questUpdate.CurrentProgress; } }
        public int ProgressGained { get { return questUpdate.ProgressGained; } }
        public int NewProgress { get { return questUpdate.NewProgress; } }
        
        /// <summary>
        /// update must not be null, since its ProgressGained is read in the base constructor call.
        /// </summary>
        public QuestReward(QuestUpdate update) : base(update.ProgressGained, false)
        {
            this.questUpdate = update;
        }

        public override GameObject GetVisuals()
        {
            return null;
        }
    }
}
