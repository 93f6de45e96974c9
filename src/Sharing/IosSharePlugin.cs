namespace Pelsara.Sharing
{
    /// <summary>
    /// Share does nothing on iOS.
    /// </summary>
    public class IosSharePlugin : ISharePlugin
    {
        public void Share(string messageText, string subjectTitle, string filePath)
        {

        }
    }
}
