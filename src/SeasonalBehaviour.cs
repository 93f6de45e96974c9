using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Seasonal;
using UnityEngine;

/// <summary>
/// Gives the window it belongs to the look of a season: while that season is current,
/// OnAssignedWindowShow runs each time the window shows.
/// </summary>
public abstract class SeasonalBehaviour : MonoBehaviour, IOnWindowShow
{
    [SerializeField]
    protected SeasonDataItem season;

    private ServiceReference<SeasonService> seasonService;

    protected SeasonService SeasonService
    {
        get { return seasonService.Reference; }
    }

    public void OnWindowShow()
    {
        if (SeasonService.IsSeason(season))
        {
            OnAssignedWindowShow();
        }
    }

    protected abstract void OnAssignedWindowShow();
}
