namespace Pelsara.UI.Widgets.Generic
{
    /// <summary>
    /// The countdown to the end of the active event.
    /// </summary>
    public class EventTimerDisplay : TimerDisplay
    {
    }
}
