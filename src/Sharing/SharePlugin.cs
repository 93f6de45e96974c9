namespace Pelsara.Sharing
{
    /// <summary>
    /// Lazily creates the share plugin on first access. Only the Android plugin is ever created
    /// here, whatever the platform.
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
            instance = new AndroidSharePlugin();
        }
    }
}
