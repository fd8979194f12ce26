/*
 * Holds one push notification: its display text and styling, execution and process ids,
 * notification kind, help-request id and token pairs. Because it implements
 * IPushNotificationModel, code typed against that interface can still read Tokens and
 * ServerVersion.
 */
using ElbeRix.PushService.Shared.Enums.v1_0;
using ElbeRix.PushService.Shared.Models;
using System;
using System.Collections.Generic;

namespace ElbeRix.PushService.Shared.Models.v1_0
{
    public class PushNotificationModel : IPushNotificationModel
    {
        /// <summary>
        /// Stores every argument as given, with no checks, so null strings and a null token list
        /// are accepted.
        /// </summary>
        public PushNotificationModel(string title, string body, string icon, string themeColor, Guid executionId, Guid processId, PushNotificationType notificationType,
            string helpRequestId, List<KeyValuePair<string, string>> tokens, string serverVersion)
        {
            Title = title;
            Body = body;
            Icon = icon;
            ThemeColor = themeColor;
            ExecutionId = executionId;
            ProcessId = processId;
            NotificationType = notificationType;
            HelpRequestId = helpRequestId;
            // The list reference is kept rather than copied, so later edits to the caller's list
            // show through Tokens.
            Tokens = tokens;
            ServerVersion = serverVersion;
        }

        public string Title { get; }

        public string Body { get; }

        public string Icon { get; }

        public string ThemeColor { get; }

        public Guid ExecutionId { get; }

        public Guid ProcessId { get; }

        public PushNotificationType NotificationType { get; }

        public string HelpRequestId { get; }

        public List<KeyValuePair<string, string>> Tokens { get; }

        public string ServerVersion { get; }
    }
}
