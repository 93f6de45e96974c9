namespace Pelsara.Mirage.Resources
{
    /// <summary>
    /// The hard currency.
    /// </summary>
    public class Gems : Resource
    {
        public const string ID = "hard";

        public override string Id
        {
            get { return ID; }
        }
    }
}
