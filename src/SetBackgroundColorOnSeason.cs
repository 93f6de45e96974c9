/*
 * Sends the serialized background to the located BackgroundController whenever its assigned window
 * shows.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Camera;
using UnityEngine;

public class SetBackgroundColorOnSeason : SeasonalBehaviour
{
    [SerializeField] private Background background;

    private ServiceReference<BackgroundController> backgroundController;

    protected override void OnAssignedWindowShow()
    {
        // Unlike DeactivateOnSeason, no IsSeason check is made here before applying.
        backgroundController.Reference.SetBackground(background);
    }
}
