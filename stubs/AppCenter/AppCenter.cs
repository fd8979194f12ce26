// Stand-in for Microsoft.AppCenter: the analytics and crash services are off here, so Start
// only notes which services the caller asked for; nothing is recorded or sent anywhere.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        private static readonly List<Type> Services = new List<Type>();

        public static void Start(string appSecret, params Type[] services)
        {
            lock (Services)
            {
                Services.AddRange(services ?? Type.EmptyTypes);
            }
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    /// <summary>Stand-in for the App Center analytics service: records nothing.</summary>
    public static class Analytics
    {
    }
}

namespace Microsoft.AppCenter.Crashes
{
    /// <summary>Stand-in for the App Center crash service: reports nothing.</summary>
    public static class Crashes
    {
    }
}
