using System;

namespace ElbeRix.Flow.Engine.Scripting
{
    /// <summary>A script that cannot be read, checked or run; the message says what and where.</summary>
    [Serializable]
    public class FlowScriptException : Exception
    {
        public FlowScriptException(string message, int position = -1) : base(position >= 0 ? message + " (at position " + (position + 1) + ")" : message)
        {
            Position = position;
        }

        /// <summary>The index in the script text where the problem is, or -1.</summary>
        public int Position { get; }
    }
}
