namespace Pelsara.Mirage.Client.Results
{
    /// <summary>
    /// A game result to let the client wait without any other result.
    /// </summary>
    [GameResultTypeForSerializedType("WaitResult")]
    public class Wait : GameResult
    {
        public string Context {
            get {return context;}
        }

        private string context;

        /// <summary>
        /// The context string is stored as given and may be null.
        /// </summary>
        public Wait(string context)
        {
            this.context = context;
        }
    }
}
