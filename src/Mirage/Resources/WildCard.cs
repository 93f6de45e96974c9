namespace Pelsara.Mirage.Resources
{
    /// <summary>
    /// Fusion stones, spent in place of card copies when a card is fused.
    /// </summary>
    public class WildCard : Resource
    {
        public const string ID = "wildcard";

        public override string Id
        {
            get { return ID; }
        }
    }
}
