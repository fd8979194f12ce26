/*
 * Raised when a bind variable that a command needs has no entry in the supplied inputs, and its
 * message names that variable.
 */
using System;

namespace ElbeRix.Flow.Connector.Database
{
    [Serializable]
    internal class MissingParameterException : Exception
    {
        public MissingParameterException(string parameterName)
            : base(string.Format("The parameter '{0}' is missing from the input", parameterName))
        {
        }
    }
}
