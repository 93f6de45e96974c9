using System.Collections;
using System.IO;
using UnityEngine;
using Pelsara.Framework.Routines;

namespace Pelsara.Sharing
{
    public class AndroidSharePlugin : ISharePlugin
    {
        public void Share(string messageText, string subjectTitle, string filePath)
        {
            Routine.Start(ShareEnumerator(messageText, subjectTitle, filePath));
        }

        /// <summary>
        /// Loads the file through WWW so both local paths and URLs work, copies it to a fixed file
        /// in persistent data, then opens the Android send chooser.
        /// </summary>
        IEnumerator ShareEnumerator(string messageText, string subjectTitle, string filePath)
        {
            var www = new WWW(filePath);

            yield return www;

            // Every share overwrites this same file.
            string destination = Path.Combine(Application.persistentDataPath, "share.jpg");
            bool success = true;

            try {
                var data = www.bytes;
                File.WriteAllBytes(destination, data);
            } catch {
                // If loading or writing fails, the dialog still opens, just without the image
                // attached.
                success = false;
            }

            var intentClass = new AndroidJavaClass("android.content.Intent");
            var intent = new AndroidJavaObject("android.content.Intent");
            intent.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

            if (success) {
                var uriClass = new AndroidJavaClass("android.net.Uri");
                var uri = uriClass.CallStatic<AndroidJavaObject>("parse", "content://" + destination);
                intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uri);
            }

            intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subjectTitle);
            intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), messageText);
            // The type stays text/plain even when an image is attached.
            intent.Call<AndroidJavaObject>("setType", "text/plain");

            var unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

            currentActivity.Call("startActivity", intent);
        }
    }
}
