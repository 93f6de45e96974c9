namespace Pelsara.Sharing
{
    /// <summary>
    /// Lazily creates the share plugin of the platform on first access.
    /// </summary>
    public static class SharePlugin
    {
        public static ISharePlugin Instance
        {
            get
            {
                if (instance == null)
                {
                    CreateInstance();
                }
                return instance;
            }
        }

        static ISharePlugin instance;

        static void CreateInstance()
        {
            switch (UnityEngine.Application.platform)
            {
                case UnityEngine.RuntimePlatform.Android: instance = new AndroidSharePlugin(); break;
                case UnityEngine.RuntimePlatform.IPhonePlayer: instance = new IosSharePlugin(); break;
                default: instance = new NonSupportedSharePlugin(); break;
            }
        }
    }
}
