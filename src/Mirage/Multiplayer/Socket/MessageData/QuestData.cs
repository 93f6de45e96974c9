/*
 * Holds a user's quest list with an optional next refresh time, and per-quest state: ID, type,
 * progress against a target, and collected and cancel flags. Both classes only store constructor
 * values; Progress, Target and Collected stay settable afterwards.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    using System;
    using System.Collections.Generic;

    public class UserQuestProgress
    {
        public DateTime? NextRefresh { get; private set; }

        public List<QuestUserData> QuestProgress { get; private set; }

        public UserQuestProgress(List<QuestUserData> questProgress, DateTime? nextRefresh)
        {
            this.QuestProgress = questProgress;
            this.NextRefresh = nextRefresh;
        }
    }

    public class QuestUserData
    {
        public string QuestId { get; private set; }

        public QuestType QuestType { get; private set; }

        public int Progress { get; set; }

        public int Target { get; set; }

        /// <summary>
        /// Divides as floats: a Progress of 3 with a Target of 4 gives 0.75. A Target of 0 yields
        /// Infinity or NaN instead of an exception, and results above 1 are not clamped.
        /// </summary>
        public float NormalizedProgress { get { return (float)this.Progress / this.Target; } }

        public bool Collected { get; set; }

        public bool CanCancel { get; private set; }

        public QuestUserData(string questId, QuestType questType, int progress, int target, bool collected, bool canCancel)
        {
            this.QuestId = questId;
            this.QuestType = questType;
            this.Progress = progress;
            this.Target = target;
            this.Collected = collected;
            this.CanCancel = canCancel;
        }
    }
}
