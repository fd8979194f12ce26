namespace Seagull.Services.PrintScheduler
{
    /// <summary>
    /// Represents a message in a format file that can be ignored or suppressed, like "Connection failed" or "No records exist"
    /// </summary>
    public class ActionMessage
    {
        /// <summary>
        /// Severity of the message.
        /// </summary>
        public MessageSeverity Severity { get; set; }

        /// <summary>
        /// The ID specified in the message's properties.
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Category of the message.
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// The text of the message to display.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Severity of the issue this message represents.
        /// </summary>
        public enum MessageSeverity
        {
            /// <summary>
            /// This message is informational
            /// </summary>
            Information,
            /// <summary>
            /// This message should be heeded, but can be bypassed.
            /// </summary>
            Warning,
            /// <summary>
            /// This message prohibits the action from occurring.
            /// </summary>
            Error,
        }
    }
}
