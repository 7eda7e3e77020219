// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): no platform
// sign-in service is here, so every sign-in answers "not signed in" and every report fails.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(false);

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback?.Invoke(false);

        class LocalUser : ILocalUser
        {
            public bool authenticated => false;
            public string id => "";
            public void Authenticate(Action<bool> callback) => callback(false);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string id { get; }
        void Authenticate(Action<bool> callback);
    }
}
