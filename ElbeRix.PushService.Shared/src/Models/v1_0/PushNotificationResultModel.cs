/*
 * Holds one notification result: a validity flag, device type, invalid and replaced token lists,
 * and detail and internal-failure flags, all set once by the constructor.
 */
using System.Collections.Generic;

namespace ElbeRix.PushService.Shared.Models.v1_0
{
    public class PushNotificationResultModel
    {
        /// <summary>
        /// Only validity and device type are required. Omitted token lists stay null rather than
        /// empty, and both flags default to false.
        /// </summary>
        public PushNotificationResultModel(bool validNotification, string deviceType, List<string> invalidTokens = null, List<KeyValuePair<string, string>> replacedTokens
            = null, bool containsNotificationDetails = false, bool internalFailure = false)
        {
            ValidNotification = validNotification;
            DeviceType = deviceType;
            InvalidTokens = invalidTokens;
            ReplacedTokens = replacedTokens;
            ContainsNotificationDetails = containsNotificationDetails;
            InternalFailure = internalFailure;
        }


        public bool ValidNotification { get; }

        public string DeviceType { get; }

        public List<string> InvalidTokens { get; }

        public List<KeyValuePair<string, string>> ReplacedTokens { get; }
        public bool InternalFailure { get; }

        public bool ContainsNotificationDetails { get; }
    }
}
