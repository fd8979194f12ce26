/*
 * Contract for objects that expose a readable and writable Guid identifier.
 */
using System;

namespace ElbeRix.Flow.Designer.MessagePassing
{
    public interface IMessageable
    {
        Guid Id { get; set; }
    }
}
