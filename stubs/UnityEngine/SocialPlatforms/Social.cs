// Stands in for Unity's social API (Social, UnityEngine.SocialPlatforms): the local platform signs in the player's --user, or a local guest.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static Social()
        {
            PlayerLoop.OnReset += () => Active = new LocalPlatform();
        }

        public static ISocialPlatform Active { get; set; } = new LocalPlatform();

        public static ILocalUser localUser { get { return Active.localUser; } }

        private class LocalPlatform : ISocialPlatform, ILocalUser
        {
            public ILocalUser localUser { get { return this; } }

            public string id { get { return HostOptions.User ?? "0"; } }

            public void Authenticate(Action<bool, string> callback)
            {
                callback(true, "");
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }

    public interface ILocalUser
    {
        string id { get; }
        void Authenticate(Action<bool, string> callback);
    }
}
