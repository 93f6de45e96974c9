/*
 * Shares a message text with a subject title and a file path.
 */
namespace Pelsara.Sharing
{
    public interface ISharePlugin
    {
        void Share(string messageText, string subjectTitle, string filePath);
    }
}
