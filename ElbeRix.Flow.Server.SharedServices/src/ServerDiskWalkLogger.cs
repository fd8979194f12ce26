/*
 * Writes walk-log entries for one user and workflow to size-limited disk log files, one line per
 * entry. Each line is prefixed with the timestamp, the elapsed milliseconds, the login and the
 * workflow name.
 */
using ElbeRix.Framework.Configuration;
using ElbeRix.Framework.DotNet.Log;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Server.DC;
using System;

namespace ElbeRix.Flow.Server.SharedServices
{
    public class ServerDiskWalkLogger : IWalkLogger
    {
        private readonly ServerUser _user;
        private readonly string _workflowName;
        private readonly string _additionalInfo;

        private readonly ILogWriter _writer;

        public ServerDiskWalkLogger(IConfigurationManager manager, ServerUser user, string workflowName, Func<string> additionalInfo)
        {
            _user = user;
            _workflowName = workflowName;
            // The delegate is invoked once, here, so every entry carries the value from
            // construction time. A null delegate gives an empty string.
            _additionalInfo = additionalInfo?.Invoke() ?? string.Empty;

            var folder = manager.GetStringSetting("walkLogPath");
            // The size falls back to 50 MB when the setting is absent.
            var size = manager.GetLongSetting("walkLogMaxSize", 50 * 1024 * 1024); // 50 * 1024 * 1024 = 50MB

            const int count = 10;

            // A missing or empty walkLogPath falls back to "~\\walklogs".
            _writer = SimpleDiskEventLogger.GetLogger(!string.IsNullOrEmpty(folder) ? folder : "~\\walklogs", size, count);
        }

        public void LogInfo(WalkLogContext context)
        {
            // The additional info and the context info are joined with no separator between them.
            _writer.LogEvent($"[{context.DateTime:yyyy-MM-dd HH:mm:ss.fff}][{context.Time}ms][{_user.Login}][{_workflowName}]: {_additionalInfo}{context.Info}");
        }
    }
}
