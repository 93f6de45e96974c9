namespace Pelsara.Pangaea.Client.Results
{
    /// <summary>
    /// The reply of a call that answers nothing but success.
    /// </summary>
    public class EmptyResult
    {
    }
}
