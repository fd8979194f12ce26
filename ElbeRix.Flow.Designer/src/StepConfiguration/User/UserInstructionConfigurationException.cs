namespace ElbeRix.Flow.Designer.StepConfiguration.User {
    using System;

    /// <summary>
    /// An exception used when configuring a user instruction.
    /// </summary>
    internal class UserInstructionConfigurationException : Exception {
        /// <summary>
        /// Creates an exception.
        /// </summary>
        /// <param name="message">The message of the exception.</param>
        public UserInstructionConfigurationException(string message) : base(message) {
        }
    }
}
