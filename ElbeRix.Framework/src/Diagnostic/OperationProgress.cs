using System;

namespace ElbeRix.Framework.Diagnostic
{
    /// <summary>
    /// Levels of progress log lines (names as in System.Diagnostics.SourceLevels, plus the aliases callers use).
    /// </summary>
    public enum OperationProgressSourceLevels
    {
        Normal = 0,
        All = 1,
        Information = 2,
        Info = Information,
        Informational = Information,
        Warning = 3,
        Error = 4
    }

    /// <summary>
    /// Reports the progress of a long operation to the user (the dialog is ElbeRix.Controls.Forms.OperationProgressInfoForm).
    /// </summary>
    public interface IOperationProgressInfo
    {
        void AddLog(OperationProgressSourceLevels level, string message);
        void AutoIncreaseProgress(double maxProgress, long intervalMilliseconds, int step = 1, bool resetProgress = true);

        /// <summary>
        /// Runs the work while the progress is shown; its result goes to onSuccess, an exception to onError.
        /// </summary>
        void Run(Func<object> work, Action<object> onSuccess, Func<Exception, bool> onError, bool autoClose = true, bool showDialog = true);
    }
}
