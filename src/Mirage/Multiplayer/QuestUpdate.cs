/*
 * Records one quest's progress change after a match: the quest, its progress before, the amount
 * gained, and the resulting total.
 */
using Pelsara.Mirage.Quest;

namespace Pelsara.Mirage.Multiplayer
{
    public class QuestUpdate
    {
        private QuestData questData;
        private int currentProgress;
        private int progressGained;
        private int newProgress;

        public QuestData QuestData { get { return questData; } }
        public int CurrentProgress { get { return currentProgress; } }
        public int ProgressGained { get { return progressGained; } }
        public int NewProgress { get { return newProgress; } }

        public QuestUpdate(QuestData questData, int currentProgress, int progressGained)
        {
            this.questData = questData;
            this.currentProgress = currentProgress;
            this.progressGained = progressGained;
            // Computed once here; for example, 3 before plus 2 gained gives 5. No setter exists,
            // so the value never changes afterwards.
            this.newProgress = currentProgress + progressGained;
        }
    }
}
