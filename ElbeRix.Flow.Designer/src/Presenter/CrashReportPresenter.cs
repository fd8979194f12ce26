/*
 * Builds crash report text and sends it to a remote service. BuildDataReport writes a timestamp,
 * the studio version, the server version and address when server info is given, and the whole
 * exception chain. SendReport puts a user comment in front of any data text, posts the result
 * through FlowHomeRemoteCrashReport and reduces the response to one flag. Neither method keeps
 * state between calls.
 */
using System;
using System.Text;
using Microsoft.Extensions.Logging;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Home.Client;
using ElbeRix.Framework.Util;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.CrashReport;

namespace ElbeRix.Flow.Designer.Presenter
{
	public class CrashReportPresenter
	{
		public bool SendReport(ILogger logger, string comment, string presentedData, string flowHomeAddress)
		{
			var completeData = new StringBuilder();
			completeData.AppendLine("Comment:");
			completeData.AppendLine(comment);
			completeData.AppendLine("Data:");
			completeData.AppendLine(presentedData);
			var remoteClient = new FlowHomeRemoteCrashReport(flowHomeAddress, logger);
			var response = remoteClient.CreateStudioCrashReport(new FlowHomeCreateStudioCrashReportRequest() { Data = completeData.ToString() });
			// Because of the && short-circuit, Result is read only after IsSuccess is true. A
			// successful call whose report email was not sent still returns false.
			return response.IsSuccess && response.Result.EmailSent;
		}

		public string BuildDataReport(Type studioAssemblyType, SharedServerInfo latestServerInfoOrNull,
			Exception exception)
		{
			var builder = new StringBuilder();
			builder.AppendLine($"Timestamp:\t{DateTime.Now}");
			builder.AppendLine($"Studio version:\t{studioAssemblyType.GetAssemblyVersion().VersionInfo}");
			// The server lines are left out entirely when no server info is passed.
			if (latestServerInfoOrNull != null)
			{
				builder.AppendLine($"Server version:\t{latestServerInfoOrNull.NcAssemblyVersion.VersionInfo}");
				builder.AppendLine($"Server address:\t{latestServerInfoOrNull.ServerAddress}");
			}
			WriteExceptionToBuilder(exception, builder, false);
			return builder.ToString();
		}

		/// <summary>
		/// Recurses down InnerException. For example, an exception with one inner exception gives
		/// an "Exception:" block and then an "Inner Exception:" block, each holding a message and
		/// stack trace after a blank line.
		/// </summary>
		private static void WriteExceptionToBuilder(Exception ex, StringBuilder sb, bool isInner)
		{
			sb.AppendLine(string.Empty);
			sb.AppendLine(isInner ? "Inner Exception:" : "Exception:");
			sb.AppendLine(ex.Message);
			sb.AppendLine(ex.StackTrace);
			if (ex.InnerException != null)
			{
				WriteExceptionToBuilder(ex.InnerException, sb, true);
			}
		}
	}
}
