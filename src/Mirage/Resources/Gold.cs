namespace Pelsara.Mirage.Resources
{
    /// <summary>
    /// The soft currency.
    /// </summary>
    public class Gold : Resource
    {
        public const string ID = "soft";

        public override string Id
        {
            get { return ID; }
        }
    }
}
