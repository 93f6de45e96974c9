using Pelsara.Framework.Core.ServiceLocator;

namespace Pelsara.Framework.Web
{
    /// <summary>
    /// Registered as a service; the locator calls OnRegister, which is the only caller of
    /// Initialize shown here.
    /// </summary>
    public class AdBlockDetector : IOnRegister
    {
        /// <summary>
        /// Initialize the adblock detector. Used only on webgl build
        /// </summary>
        static void Initialize() { }

        /// <summary>
        /// Returns true if the adblocker is active. Always returns false on non webgl build.
        /// </summary>
        static int IsAdBlockerActive() { return 0; }

        /// <summary>
        /// Sees if the AdBlocker is on. Default is false.
        /// </summary>
        public bool AdBlockerIsActive()
        {
            // Maps the int result to a bool: only 1 counts as active, so 0 or any other value
            // reads as false.
            return IsAdBlockerActive() == 1;
        }

        void IOnRegister.OnRegister()
        {
            Initialize();
        }
    }
}
