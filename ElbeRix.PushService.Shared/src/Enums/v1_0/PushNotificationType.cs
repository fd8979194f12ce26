/*
 * Lists the two kinds of push notification a model can carry.
 */
namespace ElbeRix.PushService.Shared.Enums.v1_0
{
    public enum PushNotificationType
    {
        Handover,
        HelpRequest
    }
}
