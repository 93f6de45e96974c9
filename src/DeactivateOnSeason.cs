/// <summary>
/// On window show, deactivates the object if SeasonService.IsSeason holds for its season.
/// </summary>
public class DeactivateOnSeason : SeasonalBehaviour
{
    protected override void OnAssignedWindowShow()
    {
        if (SeasonService.IsSeason(season))
        {
            gameObject.SetActive(false);
        }
    }
}
