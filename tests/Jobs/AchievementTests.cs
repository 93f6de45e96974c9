/*
 * Checks that a counted achievement's progress is its count over the target value, and that each
 * freshly loaded instance reads back the saved count.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.GameActivities;
using UnityEngine;
using Xunit;

[Collection("PlayerLoop")]
public class AchievementTests
{
    /// <summary>
    /// Builds a new achievement with a target of 4 through the JSON overwrite, then initializes it,
    /// which picks up the count saved before.
    /// </summary>
    private static CountableAchievement Load()
    {
        var achievement = new GameObject("Achievement").AddComponent<CountableAchievement>();
        JsonUtility.FromJsonOverwrite("{\"targetValue\": 4}", achievement);
        achievement.Initialize();
        return achievement;
    }

    [Fact]
    public void CountedProgressIsTheCountOverTheTargetAndSurvivesInPlayerPrefs()
    {
        PlayerLoop.Reset();
        Service<IGameActivitiesProvider>.Register(new EditorGameActivitiesProvider(), true);
        CountableAchievement achievement = Load();
        achievement.IncreaseValue(1);
        achievement.IncreaseValue(1);
        Assert.Equal(0.5, achievement.Data.percentCompleted);

        CountableAchievement reloaded = Load();
        Assert.Equal(2, reloaded.Data.Count);
        reloaded.IncreaseValue(1);
        // 3 counted out of 4 gives 0.75.
        Assert.Equal(0.75, reloaded.Data.percentCompleted);

        // progress set without counting, as the campaign and rank achievements do, saves count 0
        reloaded.SetValue(0);
        reloaded.SetProgress(0.5f);
        Assert.Equal(2, Load().Data.Count);
    }
}
