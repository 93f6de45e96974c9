namespace Pelsara.Mirage.Client.Results
{
    /// <summary>
    /// Marks the results that tell of an ability's effect.
    /// </summary>
    public interface IAbilityEffectResult
    {
    }
}
