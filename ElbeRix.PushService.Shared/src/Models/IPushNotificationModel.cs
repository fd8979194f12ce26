/*
 * Read-only view of the token pairs and server version that notification models share.
 */
using System.Collections.Generic;

namespace ElbeRix.PushService.Shared.Models
{
    public interface IPushNotificationModel
    {
        List<KeyValuePair<string, string>> Tokens { get; }

        string ServerVersion { get; }
    }
}
