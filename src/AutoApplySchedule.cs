/// <summary>
/// Three schedule choices as enum values: OnStart, OnAwake and Never.
/// </summary>
public enum AutoApplySchedule
{
    OnStart,
    OnAwake,
    Never
}
