namespace Pelsara.Sharing
{
    /// <summary>
    /// Share does nothing, for platforms with no share support.
    /// </summary>
    public class NonSupportedSharePlugin : ISharePlugin
    {
        public void Share(string messageText, string subjectTitle, string filePath)
        {

        }
    }
}
