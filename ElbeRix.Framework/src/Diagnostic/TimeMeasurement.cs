/*
 * Measures how long an operation and its sub-operations take, and writes log lines tagged with
 * where in that tree they were written. A TimeMeasurement starts timing when it is built. Spawn
 * adds a child that shares its context and is timed from that moment, and Path and RootContext
 * walk up the Parent chain. RootTimeMeasurement wraps a caller's operation in a new outermost
 * measurement, stops it whether the operation returns or throws, and passes it to
 * NcResolver.DiagnosticLogger; the shown diagnostic loggers turn it into text through Report.
 * Children are kept in a locked list, so sub-operations may be spawned from several threads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ElbeRix.Framework.DependencyInjection;

namespace ElbeRix.Framework.Diagnostic
{
    /// <summary>
    /// What a measured operation is about; its properties are written with the measurement.
    /// </summary>
    public abstract class DiagnosticContext
    {
        /// <summary>
        /// No properties by default, so ToString gives an empty string and neither log lines nor
        /// reports show a context bracket.
        /// </summary>
        public virtual IEnumerable<KeyValuePair<string, string>> Properties => Enumerable.Empty<KeyValuePair<string, string>>();

        public override string ToString() => string.Join(", ", Properties.Select(p => p.Key + "=" + p.Value));
    }

    public class DiagnosticContextBasic : DiagnosticContext
    {
    }

    /// <summary>
    /// Writes log lines in the context of a measured operation.
    /// </summary>
    public interface ITimeMeasurement
    {
        void LogContextDebug(string message);
        void LogContextInfo(string message);
        void LogContextError(string message);
        void LogContextError(string message, Exception exception);
    }

    /// <summary>
    /// Times an operation and the sub-operations spawned from it, and writes context log lines that
    /// carry the operation's key.
    /// </summary>
    public class TimeMeasurement : ITimeMeasurement, IDisposable
    {
        /// <summary>
        /// Started at construction, so Elapsed counts from when this measurement, or a spawned
        /// child, was created; Started records the same moment as wall-clock time.
        /// </summary>
        private readonly Stopwatch _stopwatch = Stopwatch.StartNew();
        private readonly List<TimeMeasurement> _children = new List<TimeMeasurement>();

        public TimeMeasurement(string key) : this(key, new DiagnosticContextBasic(), null)
        {
        }

        public TimeMeasurement(string key, DiagnosticContext context) : this(key, context, null)
        {
        }

        protected TimeMeasurement(string key, DiagnosticContext context, TimeMeasurement parent)
        {
            Key = key;
            Context = context;
            Parent = parent;
            Started = DateTime.Now;
        }

        public string Key { get; }
        public DiagnosticContext Context { get; }
        public TimeMeasurement Parent { get; }
        public DateTime Started { get; }
        public TimeSpan Elapsed => _stopwatch.Elapsed;
        public IReadOnlyList<TimeMeasurement> Children
        {
            get
            {
                // Returns a copy taken under the lock, so Report can walk it while other threads
                // keep spawning children.
                lock (_children)
                    return _children.ToList();
            }
        }

        /// <summary>
        /// The context of the outermost measurement.
        /// </summary>
        public DiagnosticContext RootContext => Parent == null ? Context : Parent.RootContext;

        public string Path => Parent == null ? Key : Parent.Path + "/" + Key;

        public TimeMeasurement Spawn(string key)
        {
            // The child reuses this measurement's context. Stopping the parent does not stop the
            // child, so each child is stopped only by its own Stop or Dispose.
            var child = new TimeMeasurement(key, Context, this);
            lock (_children)
                _children.Add(child);
            return child;
        }

        public void Stop() => _stopwatch.Stop();

        public void Dispose() => Stop();

        public void LogContextDebug(string message) => NcResolver.Logger.LogDebug(Line(message));

        /// <summary>
        /// The platform logger has no debug overload that takes an exception, so the exception's
        /// text is appended on a new line. This overload is reachable only through the class, not
        /// through ITimeMeasurement.
        /// </summary>
        public void LogContextDebug(string message, Exception exception) => NcResolver.Logger.LogDebug(Line(message) + Environment.NewLine + exception);

        public void LogContextInfo(string message) => NcResolver.Logger.LogInfo(Line(message));

        public void LogContextError(string message) => NcResolver.Logger.LogError(Line(message));

        public void LogContextError(string message, Exception exception) => NcResolver.Logger.LogError(Line(message), exception);

        private string Line(string message)
        {
            var context = RootContext?.ToString();
            // Example: path "Import/Parse" with an empty context gives "[Import/Parse] message";
            // with one property it gives "[Import/Parse][A=1] message".
            return $"[{Path}]{(string.IsNullOrEmpty(context) ? "" : "[" + context + "]")} {message}";
        }

        /// <summary>
        /// The measurement and its children, one line each, indented by depth.
        /// </summary>
        public string Report()
        {
            var builder = new StringBuilder();
            Report(builder, 0);
            return builder.ToString();
        }

        private void Report(StringBuilder builder, int depth)
        {
            // The cast truncates, so 12.9 ms shows as 12 ms; each level of depth indents by two
            // spaces.
            builder.Append(' ', depth * 2).Append(Key).Append(": ").Append((long)Elapsed.TotalMilliseconds).Append(" ms");
            if (depth == 0 && RootContext != null && RootContext.Properties.Any())
                builder.Append(" [").Append(RootContext).Append(']');
            builder.AppendLine();
            foreach (var child in Children)
                child.Report(builder, depth + 1);
        }
    }

    public enum TimeMeasurementNetworkOption
    {
        DontMeasure,
        MeasureOnly,
        SendTimeMeasurement
    }

    /// <summary>
    /// The measurement of one server request; the request says how measurements go back to the caller.
    /// </summary>
    public class TimeMeasurementNetworkServer : TimeMeasurement
    {
        /// <summary>
        /// A null context is replaced, so RootContext and the log lines always have one to read.
        /// </summary>
        public TimeMeasurementNetworkServer(string key, DiagnosticContext context) : base(key, context ?? new DiagnosticContextBasic())
        {
        }

        /// <summary>
        /// Holds DontMeasure, the enum's zero value, until the request sets it.
        /// </summary>
        public TimeMeasurementNetworkOption MeasurementNetworkOption { get; set; }
    }

    /// <summary>
    /// Runs an operation under a new outermost measurement and hands the finished measurement to the
    /// diagnostic logger.
    /// </summary>
    public static class RootTimeMeasurement
    {
        public static T Measure<T>(string key, Func<TimeMeasurement, T> operation)
        {
            using (var measurement = new TimeMeasurement(key))
            {
                try
                {
                    return operation(measurement);
                }
                finally
                {
                    // Runs before the using block disposes the measurement, so the measurement is
                    // already stopped when it is logged, also when the operation throws; the
                    // exception then propagates.
                    Finish(measurement);
                }
            }
        }

        public static void Measure(string key, Action<TimeMeasurement> operation)
            => Measure<object>(key, m =>
            {
                operation(m);
                return null;
            });

        public static async Task<T> MeasureAsync<T>(string key, Func<TimeMeasurement, Task<T>> operation)
        {
            using (var measurement = new TimeMeasurement(key))
            {
                try
                {
                    // Awaiting inside the try makes Finish wait for the task to complete, not just
                    // for it to be returned. Without the captured context, the logging may run on
                    // a pool thread.
                    return await operation(measurement).ConfigureAwait(false);
                }
                finally
                {
                    Finish(measurement);
                }
            }
        }

        public static Task MeasureAsync(string key, Func<TimeMeasurement, Task> operation)
            => MeasureAsync<object>(key, async m =>
            {
                await operation(m).ConfigureAwait(false);
                return null;
            });

        /// <summary>
        /// The key is the result type's short name, for example "String" for Task&lt;string&gt;.
        /// </summary>
        public static Task<T> MeasureAsync<T>(Func<TimeMeasurement, Task<T>> operation) => MeasureAsync(typeof(T).Name, operation);

        /// <summary>As above, under the given key (the result type's name when it is null).</summary>
        public static Task<T> MeasureAsync<T>(Func<TimeMeasurement, Task<T>> operation, string key) => MeasureAsync(key ?? typeof(T).Name, operation);

        private static void Finish(TimeMeasurement measurement)
        {
            measurement.Stop();
            // Uses whichever logger NcResolver holds at this moment; by default it writes the
            // report to the platform logger at debug level.
            NcResolver.DiagnosticLogger.Log(measurement);
        }
    }

    public interface IDiagnosticLogger
    {
        void Log(TimeMeasurement measurement);
    }
}
