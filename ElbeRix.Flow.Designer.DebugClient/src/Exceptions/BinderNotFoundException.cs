/*
 * Exception that carries an InteractionItem in its read-only Item property, built with the default
 * base message.
 */
using ElbeRix.Flow.Engine.Runtime.UI;
using System;

namespace ElbeRix.Flow.Designer.DebugClient.Exceptions
{
    public class BinderNotFoundException : Exception
    {
        public InteractionItem Item { get; private set; }

        public BinderNotFoundException(InteractionItem item) : base()
        {
            Item = item;
        }
    }
}
