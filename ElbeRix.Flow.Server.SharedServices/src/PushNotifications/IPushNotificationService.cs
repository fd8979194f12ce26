using ElbeRix.Flow.Communication.DC;
using ElbeRix.PushService.Shared.Enums.v1_0;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.SharedServices.PushNotifications
{
    /// <summary>
    /// Sends push notifications to user devices.
    /// </summary>
    public interface IPushNotificationService
	{
		/// <summary>
		/// Sends the push notification.
		/// </summary>
		/// <param name="recipients">List of all devices to send the push notification to. One user can have many devices.
		/// Each device has unique deviceHandleId and device type.</param>
		/// <param name="notificationType">The type of the push notification. Some platforms(like iOS) can treat time sensitive push notifications differently.</param>
		/// <param name="title">The title of the notification.</param>
		/// <param name="body">The text displayed in push notification.</param>
		/// <param name="icon">Url to an custom icon.</param>
		/// <param name="themeColor">The theme color.</param>
		/// <param name="executionId">The execution identifier.</param>
		/// <param name="processId">ProcessId which if provided, will be used to match case</param>
		/// <param name="helpRequestId">head request id level</param>
		/// <exception cref="ArgumentException">Value cannot be null or whitespace.;executionId</exception>
		/// <exception cref="ArgumentException">Value cannot be null or whitespace.;processId</exception>
		/// <exception cref="ArgumentNullException">recipients</exception>
		void SendPushNotification(IEnumerable<Tuple<string, SharedClientType>> recipients, PushNotificationType notificationType, string title, string body, string icon, string themeColor, Guid executionId, Guid processId, string helpRequestId);
	}
}
